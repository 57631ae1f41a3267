/*
 * Spawns scripted bullets when the player passes x positions listed in the level config. Init
 * reads parallel comma-separated lists of trigger x values and spawn y values, plus the global
 * bullet settings. Update, called each frame, compares the player's x with the next trigger and
 * spawns at most one bullet per call, placed ahead of the player.
 */
using UnityEngine;

public class BulletHandler
{
	private string bullets;
	private string bulletyposes;
	
	private int bulletindex;
	
	private float bulletdistance;
	private float bulletlasttime;
	private float bullethp;
	private float bulletspeed;
	
	private string[] bulletlist;
	private string[] bulletyposlist;
	
	private static BulletHandler _inst = null;
	
	public  BulletHandler ()
	{
		
	}
	
	public static BulletHandler instance
	{
		get
		{
			if(null == _inst)
			{
				_inst = new BulletHandler();
			}
			
			return _inst;
		}
	}
	
	public void Init(PELVELIALevelConfig config)
	{
		// A null bullet list disables the handler, and Update checks the same null.
		if (config.bullet == null) {
			bullets = null;
			return;
		}
		
		bullets = config.bullet;
		bulletyposes = config.bulletypos;
		
		bulletindex = 0;
		
		bulletlist = bullets.Split (new char[]{','});
		bulletyposlist = bulletyposes.Split(new char[]{','});
		
		bulletdistance = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.BULLET_DISTANCE);
		bulletlasttime = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.BULLET_LASTTIME);
		
		string temp = ConfigManager.instance.GetInGameConfigStringValue(PELVELIAInGameConfig.BULLET_HP);
		
		string[] list = temp.Split (new char[]{','});
		float a = float.Parse (list [0], System.Globalization.CultureInfo.InvariantCulture);
		float b = float.Parse (list [1], System.Globalization.CultureInfo.InvariantCulture);
		
		// Bullet hp scales linearly with monster level: a setting of 100,20 at level 3 gives 100 +
		// 20*3 = 160.
		bullethp = a + b * GameManager.instance.GetLevelConfig().monsterlevel;
		bulletspeed = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.BULLET_SPEED);
	}
	
	public void Update()
	{
		if(bullets == null)
		{
			return;
		}
		
		// All bullets for the level have been fired.
		if(bulletindex >= bulletlist.Length)
		{
			return;
		}
		
		float bulletx = float.Parse( bulletlist[bulletindex], System.Globalization.CultureInfo.InvariantCulture );
		float bullety = float.Parse( bulletyposlist[bulletindex], System.Globalization.CultureInfo.InvariantCulture );
		
		GameObject player = PlayerLogic.instance.gameObject;
		if(player.transform.position.x > bulletx )
		{

			
			GameObject bulletObj = (GameObject)GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Bullet"));
			
			// The collision handlers match this Bullet name to destroy the object rather than
			// deactivate it.
			bulletObj.name = ObjectName.Negatives.Bullet.ToString();


			
			bulletObj.transform.position = new Vector3(player.transform.position.x + bulletdistance, bullety, 0);


			bulletObj.ChangeParent(LevelManager.instance.obstacleroot, false);
			// Bullet moves by minus this vector, so a positive speed sends it toward lower x, back
			// at the player.
			bulletObj.GetComponent<Bullet>().speed = new Vector3(bulletspeed,0,0);
			bulletObj.GetComponent<Bullet>().hp = bullethp;
			bulletObj.GetComponent<DelayDestroy>().delay = bulletlasttime;
			
			bulletindex ++;

			// The alarm plays at spawn and the missile sound one second later.
			SoundManager.Instance.PlayFX_alarm();
			DelayExecute.Perform(1.0f, delegate {
				SoundManager.Instance.PlayFX_missile();
			});
		}
		
	}
	
}
