/*
 * Streams the level in 400-unit chunks as the player runs. Start finds the scene roots and builds
 * two ObjectGenerators, one for terrain and one for benefits. StartGame then adds the config's
 * background, environment particles and hit animation, loads the generators and sets curstep to 6.
 * While playing, each Update compares the player's x with curstep * 400. Once the player passes it
 * and terrain generation has finished, it advances one step and asks both generators for a new
 * chunk; otherwise it only lets them update. StartGame relies on the roots and generators that
 * Start creates, so it must run after Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelManager : MonoBehaviour
{
	public static LevelManager instance;
	/// <summary>
	/// Index of the next chunk boundary; the player crossing curstep * leveldistance triggers one
	/// more chunk.
	/// </summary>
	private int curstep = 0;
	// 一大步有400米
	public static float leveldistance = 400;
	/// <summary>
	/// Large enough to never stop generation until StartGame loads an end object and derives a real
	/// limit from the level distance.
	/// </summary>
	private int maxstep = 1000000;
    
	private ObjectGenerator terrain;
	private ObjectGenerator benefit;
    /// <summary>
    /// Created once by LoadBonusScene in a fixed order: cloud terrain, scroll background, bonus
    /// benefit; index 2 is relied on there.
    /// </summary>
    private List<GameObject> bonusObjectList = new List<GameObject>();
    
    public GameObject obstacleroot
    {
        get;
        set;
    }
    
    public GameObject terrainroot
    {
        get;
        set;
    }
    
    public GameObject defaultroot
    {
        get;
        set;
    }
    
    public GameObject camerafollowerroot
    {
        get;
        set;
    }
    
    public GameObject soundroot
    {
        get;
        set;
    }
    
    public GameObject hitAnimationContainer
    {
        get;
        set;
    }
    
	// Use this for initialization
	void Start()
	{
		// Other scripts reach this object through the static instance, so their calls only work
		// after this Start has run.
		instance = this;
        obstacleroot = GameObject.Find("Obstacles");
        defaultroot = GameObject.Find("Others");
        terrainroot = GameObject.Find("Terrains");
        camerafollowerroot = GameObject.Find("CameraFollower");
        // Unlike the other roots, the sound root is created here rather than looked up in the
        // scene.
        soundroot = new GameObject("Sounds");
        
		terrain = new ObjectGenerator();
		terrain.prefix = "Levels/Terrains/";
		terrain.zpos = (float)LayerManager.LayerOrder.Terrain;
		terrain.parent = terrainroot;
        
		benefit = new ObjectGenerator();
		benefit.prefix = "Levels/Benefits/";
		
		benefit.zpos = (float)LayerManager.LayerOrder.Benefit;
		benefit.parent = obstacleroot;
        
	}
	
	// Update is called once per frame
	void Update()
	{
        if(!GameManager.instance.IsPlaying())
            return;
		float xpos = PlayerLogic.instance.gameObject.transform.position.x;
		// Both conditions must hold, so at most one step is taken per frame and a new step waits
		// until terrain generation has finished.
		if (xpos > curstep * leveldistance && terrain.IsGenerateFinished()) {
			curstep ++;
			// Once curstep reaches maxstep, steps still advance but no chunks are requested,
			// leaving the end object as the last terrain.
			if (curstep < maxstep) {
				if (UserData.instance.battletype == UserData.BattleType.Ladder) {
					//先左边，再右边，顺序随机
					int side = UnityEngine.Random.Range(0,10) % 3;
					Debug.Log("step: " + curstep);
					// Ladder chunks use group 0 between x 4800 and 14000 and group 1 beyond; below
					// 4800 the step advances without generating anything.
					if (xpos>= 4800 && xpos < 14000) {
						terrain.GenerateLadderRandomObject(0, side, curstep, (float)LayerManager.LayerOrder.Terrain);
						benefit.GenerateLadderRandomObject(0, side, curstep, (float)LayerManager.LayerOrder.Benefit);
					}
					else if(xpos >= 14000) {
						terrain.GenerateLadderRandomObject(1, side, curstep, (float)LayerManager.LayerOrder.Terrain);
						benefit.GenerateLadderRandomObject(1, side, curstep, (float)LayerManager.LayerOrder.Benefit);
					}
				}
				else{
					terrain.GenerateObject();
					benefit.GenerateObject();
				}
			}
			
		} else {
			// Generators get their own Update only on frames where no new step was taken.
			terrain.Update();
			benefit.Update();
		}
		// Obstacles more than 80 units behind the camera are recycled every playing frame.
		ObstacleManager.instance.RecycleObstacles(Camera.main.transform.position.x - 80);
	}
	
	public void StartGame()
	{
		PELVELIALevelConfig config = GameManager.instance.GetLevelConfig();
		//background 
		GameObject background_obj =  GameObject.Instantiate(AssetManager.instance.LoadAsset("Levels/ScrollBackgrounds/" + config.scrolllayer));
		// The background starts at x = 34 on the FirstBg layer, the largest z value in
		// LayerManager.
		background_obj.transform.localPosition = new Vector3(2 * 17.0f, 0, (float)LayerManager.LayerOrder.FirstBg);
        GameObject_Hierarchy.ChangeParent(background_obj, defaultroot, false);
        
        GameObject environment_particle;
        // The particle effect is chosen by scroll layer name, and any name not listed falls back
        // to the sky particles.
        if (config.scrolllayer == "ScrollGround6") {
            // Xue
            environment_particle = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Particle_Scene_Snow"));
        }
        else if (config.scrolllayer == "ScrollGround3") {
            environment_particle = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Particle_Scene_Forest"));
        }
        else if (config.scrolllayer == "ScrollGround4" || config.scrolllayer == "ScrollGround7") {
            environment_particle = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Particle_Scene_Desert"));
        }
        else if (config.scrolllayer == "ScrollGround5") {
            environment_particle = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Particle_Scene_Sea"));
        }
        else if (config.scrolllayer == "ScrollGround8") {
            environment_particle = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Particle_Scene_Bamboo"));
        }
        else {
            // others
            environment_particle = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Particle_Scene_Sky"));
        }
        // Parenting to the main camera keeps the weather effect in view as the camera moves.
        GameObject_Hierarchy.ChangeParent(environment_particle, Camera.main.gameObject, false);
        
		if (UserData.instance.battletype == UserData.BattleType.Ladder)
        {
            Debug.Log("ladder--------" + config.name);
            // The ladder shuffle runs before loading, so the generators receive the permuted lists
            // with terrain and benefit entries still paired by index.
            ladderrandom(ref config.terrainlist, ref config.benefitlist);
			terrain.LoadLadderRandomData(config.startterrain, config.terrainlist);
			benefit.LoadLadderRandomData(config.startbenefit, config.benefitlist);
		}
		else
		{
			terrain.LoadData(config.startterrain, config.terrainlist);
			benefit.LoadData(config.startbenefit, config.benefitlist);
		}
		// With an end terrain, the step limit comes from the level length; for example, distance
		// 8000 gives 8000 / 400 = 20, minus 6, so maxstep is 14.
		if (config.endterrain != null && config.endterrain.Length > 0) 
		{
			terrain.LoadEndObject(config.endterrain, config.distance);
			maxstep = (int)(config.distance / 400.0f) - 6;
		}
        
        InitHitAnimation(config.scrolllayer);
		// Starting at 6 means the first new chunk is requested once the player passes x = 2400.
		curstep = 6;
	}
	
	public void EndGame() {
		terrain.EndGame();
		benefit.EndGame();
        if(hitAnimationContainer != null && hitAnimationContainer.activeSelf) {
            hitAnimationContainer.SetActive(false);
        }
	}
    
    /// <summary>
    /// Builds the hit animation under CameraFollower and leaves it inactive. aspect *
    /// orthographicSize is half the visible width, so the container sits that far left of the
    /// follower. Its tween runs from 20 units left to 20 units right of that point at height 10.
    /// </summary>
    private void InitHitAnimation(string scrolllayername) {
        hitAnimationContainer = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/HitAnimation")) as GameObject;
        hitAnimationContainer.name = "hitAnimation";
        GameObject_Hierarchy.ChangeParent(hitAnimationContainer, GameObject.Find("CameraFollower"), false);
        string bgname = string.Empty;
        float camerafollowerpos = Camera.main.aspect * Camera.main.orthographicSize;
        hitAnimationContainer.transform.localPosition = new Vector3(-camerafollowerpos, 0, 0);
        hitAnimationContainer.transform.localScale = new Vector3(2, 2, 2);
        // ScrollGround1 and 2 both use the sky image, and any layer not listed, such as 6, 7 or 8,
        // gets the ice image.
        if (scrolllayername == "ScrollGround1") {
            bgname = "hit_sky";
        }
        else if (scrolllayername == "ScrollGround2") {
            bgname = "hit_sky";
        }
        else if (scrolllayername == "ScrollGround3") {
            bgname = "hit_forest";
        }
        else if (scrolllayername == "ScrollGround4") {
            bgname = "hit_desert";
        }
        else if (scrolllayername == "ScrollGround5") {
            bgname = "hit_sea";
        }
        else {
            bgname = "hit_ice";
        }
        GameObjectVisitor.FindChild(hitAnimationContainer,"bg").GetComponent<SpriteRenderer>().sprite = AssetManager.instance.LoadSprite("Images/HitCharacter/" + bgname);
        TweenPosition tp = hitAnimationContainer.GetComponent<TweenPosition>();
        tp.from = new Vector3(-camerafollowerpos - 20.0f, 10.0f, 0);
        tp.to = new Vector3(-camerafollowerpos + 20.0f, 10.0f, 0);
        tp.ResetToBeginning();
        hitAnimationContainer.SetActive(false);
    }
    
	/// <summary>
	/// Swaps each index of arr1 with a random index across the whole array, applying the same swap
	/// to arr2 so pairs stay aligned; arr2 must be at least as long as arr1.
	/// </summary>
	void arrrandom(ref string[] arr1, ref string[] arr2)
	{
		int ridx = 0;
		string tempstr = string.Empty;
		int n = arr1.Length;
		for(int i = 0; i < n; i++)
		{
			ridx = UnityEngine.Random.Range(0, n);
			if(ridx != i)
			{
				tempstr = arr1[i];
				arr1[i] = arr1[ridx];
				arr1[ridx] = tempstr;
				
				tempstr = arr2[i];
				arr2[i] = arr2[ridx];
				arr2[ridx] = tempstr;
			}
		}
	}
	
	/// <summary>
	/// Shuffles three blocks of 12 separately (indices 0–11, 12–23, 24–35), so an entry never
	/// leaves its block; both arrays need at least 36 entries, and each swap is mirrored in arr2 to
	/// keep pairs aligned.
	/// </summary>
	void ladderrandom(ref string[] arr1, ref string[] arr2)
	{
		int ridx = 0;
		string tempstr = string.Empty;
		for(int i = 0; i < 12; i++)
		{
			ridx = UnityEngine.Random.Range(0, 12);
			if(ridx != i)
			{
				tempstr = arr1[i];
				arr1[i] = arr1[ridx];
				arr1[ridx] = tempstr;
				
				tempstr = arr2[i];
				arr2[i] = arr2[ridx];
				arr2[ridx] = tempstr;
			}
		}
		for(int i = 12; i < 24; i++)
		{
			// The offset of 12 keeps the random target inside the second block.
			ridx = 12 + UnityEngine.Random.Range(0, 12);
			if(ridx != i)
			{
				tempstr = arr1[i];
				arr1[i] = arr1[ridx];
				arr1[ridx] = tempstr;
				
				tempstr = arr2[i];
				arr2[i] = arr2[ridx];
				arr2[ridx] = tempstr;
			}
		}
		for(int i = 24; i < 36; i++)
		{
			ridx = 24 + UnityEngine.Random.Range(0, 12);
			if(ridx != i)
			{
				tempstr = arr1[i];
				arr1[i] = arr1[ridx];
				arr1[ridx] = tempstr;
				
				tempstr = arr2[i];
				arr2[i] = arr2[ridx];
				arr2[ridx] = tempstr;
			}
		}
	}
		
    /// <summary>
    /// The first call instantiates the bonus pieces, and later calls reuse them. Each call moves
    /// every piece to xpos while keeping its y and z, then reactivates all children of the bonus
    /// benefit so stars used up earlier show again.
    /// </summary>
    public void LoadBonusScene(float xpos) {
        if(bonusObjectList.Count == 0) {
            GameObject cloud_terrain_obj = GameObject.Instantiate(AssetManager.instance.LoadAsset("Levels/Terrains/Cloud")) as GameObject;
            GameObject_Hierarchy.ChangeParent(cloud_terrain_obj, terrainroot, false);
            cloud_terrain_obj.transform.localPosition = new Vector3(0,170,(float)LayerManager.LayerOrder.Terrain);
            bonusObjectList.Add(cloud_terrain_obj);

            GameObject scrollground_bg_obj = GameObject.Instantiate(AssetManager.instance.LoadAsset("Levels/ScrollBackgrounds/BonusScrollGround")) as GameObject;
            GameObject_Hierarchy.ChangeParent(scrollground_bg_obj, defaultroot, false);
            scrollground_bg_obj.transform.localPosition = new Vector3(0,200,0);
            bonusObjectList.Add(scrollground_bg_obj);

            GameObject bonus_gold_star = GameObject.Instantiate(AssetManager.instance.LoadAsset("Levels/Benefits/BonusBenefit")) as GameObject;
            GameObject_Hierarchy.ChangeParent(bonus_gold_star, obstacleroot, false);
            bonus_gold_star.transform.localPosition = new Vector3(0,200, (float)LayerManager.LayerOrder.Benefit);
            bonusObjectList.Add(bonus_gold_star);
        }

        foreach(GameObject obj in bonusObjectList) {
            obj.transform.position = new Vector3(xpos, obj.transform.position.y, obj.transform.position.z);
        }
        
        foreach(Transform tf in bonusObjectList[2].transform) {
            tf.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// GetMinTerrainDistance and GetMaxTerrainDistance bracket six steps either side of curstep;
    /// with curstep 10, the range is 1600 to 6400. NPCLogic treats x outside this range as having
    /// no terrain loaded.
    /// </summary>
    public float GetMinTerrainDistance() {
        return (curstep - 6) * leveldistance;
    }

    public float GetMaxTerrainDistance() {
        return (curstep + 6) * leveldistance;
    }
}
