/*
 * Drives the scripted tutorial run: Start builds an ordered queue of step objects and registers
 * this component as the singleton that the steps reach through FTUELogic.instance. Nothing runs
 * until StartFTUE starts the head of the queue. Each frame Update ticks the current step, and when
 * the step reports finished, Update removes it and starts the next one. UI input goes to the
 * current step through UIMessage, and steps borrow shared scene objects through GetAsset. When the
 * queue empties, Update posts the PVE result request once and applies the server's reply to
 * UserData.
 */
using UnityEngine;
using System.Collections.Generic;

public class FTUELogic : MonoBehaviour
{
	/// <summary>
	/// While the tutorial runs this is the head of ftuelist; it is null before StartFTUE and after
	/// the last step.
	/// </summary>
	private FTUEEvent curevent = null;
	public static FTUELogic instance;
	private List<FTUEEvent> ftuelist = new List<FTUEEvent>();
	private float camerafollowdistance = 20.0f;
	/// <summary>
	/// SmoothDamp state that UpdateCamera carries between frames.
	/// </summary>
	private float velocity = 1.0f;
	private float smoothTime = 0.150f;
	
	CharacterAnimationObject characterani;
	Dictionary<string, GameObject> objectdict = new Dictionary<string, GameObject>();
	void Start()
	{
		instance = this;

		float speed = 60;
		float jumpheight = 125;
		float Gravity = -450;
		float flytime = 10;

		// Steps run strictly in list order: each prompt step comes before the action it
		// introduces, and that action only starts once the prompt has finished.
		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Welcome));
		ftuelist.Add(new FTUEEventMove(180+15, speed));
		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Jump));
		ftuelist.Add(new FTUEEventJump(speed, jumpheight, Gravity, -31));

		ftuelist.Add(new FTUEEventMove(385+15, speed));
		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Jump2nd_1));
		ftuelist.Add(new FTUEEventJump(speed, jumpheight, Gravity, 30));
		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Jump2nd_2));
		ftuelist.Add(new FTUEEventJump(speed, jumpheight, Gravity, -31));

		ftuelist.Add(new FTUEEventMove(485+15, speed));
		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Speedup_Prepare));

		ftuelist.Add(new FTUEEventMove(685+15, speed));
		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.SpeedUp));
		ftuelist.Add(new FTUEEventSpeedUp(1065+15, speed*3));
		
		ftuelist.Add(new FTUEEventFallDown(1135+15, speed));
		ftuelist.Add(new FTUEEventMove(1235+15, speed));
		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Fly_1));
		ftuelist.Add(new FTUEEventJump(speed, jumpheight, Gravity, 30));

		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Fly_2));
		ftuelist.Add(new FTUEEventJump(speed, jumpheight, Gravity, 40));
		ftuelist.Add(new FTUEEventFly(speed, flytime, Gravity, -31));

		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.FLY_FINISH));

		ftuelist.Add(new FTUEEventMove(1485+15, speed));
		ftuelist.Add(new FTUEEventAlert(1585+15, speed));

		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Skill1_Prepare));
		ftuelist.Add(new FTUEEventFxFireBomb(new Vector3(1500+15, -25,0), new Vector3(1500+70, -25, 0), 0.5f, false));
		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Skill1));
		ftuelist.Add(new FTUEEventUseSkill1());
		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Skill1_Finish));

		ftuelist.Add(new FTUEEventMove(1685+15, speed));
		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Skill2));
		ftuelist.Add(new FTUEEventUseSkill2());
		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Skill2_Finish));
		
		ftuelist.Add(new FTUEEventMove(2010, speed));
		ftuelist.Add(new FTUEEventUI(FTUEEventUI.UIType.Finish));

		characterani = gameObject.GetComponentInChildren<CharacterAnimationObject>();
		UserData.instance.battletype = UserData.BattleType.PVE;
	}
	
	void Update()
	{
		if (curevent == null) {
			return ;
		}
		curevent.Update(Time.deltaTime);
		if (curevent.IsFinished()) {
			// Removes the finished step, which is always at index 0, and starts the new head in
			// the same frame.
			ftuelist.RemoveAt(0);
			curevent = null;
			if (ftuelist.Count > 0) {
				curevent = ftuelist[0];
				curevent.Start();
			}
		}
		// Reached only on the frame the last step finishes, because on later frames the null check
		// at the top returns first, so the result is posted once.
		if (curevent == null) { // completed
			ActionParamPVEGetResult pveres = new ActionParamPVEGetResult();
			pveres.level = 0;
			pveres.rank = 0;
			NetClient.instance.Post<PELVELIAUserBlob>(pveres, (status, res) => {
				// On a non-zero status the game-end screen gets null and no user data is updated.
				if (status != 0) {
					FTUEUI.instance.GameEnd(null);
					return;
				} else {
					JSCPVEResult obj = JsonFx.Json.JsonReader.Deserialize<JSCPVEResult>(res.additionalvalue);
					FTUEUI.instance.GameEnd(obj);
				}
				
				var userdata = UserData.instance;
				// Called before Level is updated, so userdata.level still holds the old level; for
				// example, with an old level of 3 a reply of 4 shows the panel and a reply of 3
				// shows nothing.
				ShowLevelUpPanel(userdata.level, res.level);
				userdata.UpdateData(UserData.UpdateType.Coin, res.coin, false);
				userdata.UpdateData(UserData.UpdateType.SkillPoint, res.skillpoint, false);
				userdata.UpdateData(UserData.UpdateType.Energy, res.energy, false);
				userdata.UpdateData(UserData.UpdateType.Exp, res.exp, false);            
				userdata.UpdateData(UserData.UpdateType.Level, res.level, false);   
				userdata.UpdateData(UserData.UpdateType.DailyLevelCount, res.dailylevelcount);
				userdata.UpdateData(UserData.UpdateType.Inventory, res.inventory);
				userdata.UpdateData(UserData.UpdateType.LevelProgress, res.levelprogress);
				// Only a progress of 1 is moved to 100; other values stay as they are.
				if (userdata.ftueprogress == 1)
				{
					userdata.ftueprogress = 100;
				}
			});
			
		}
	}

	void LateUpdate()
	{
		UpdateCamera();
	}

	public void ShowLevelUpPanel(int oldlevel, int newlevel)
	{
		if (newlevel <= oldlevel) {
			// do nothing
			return ;
		}
		// Waits 2 s, then instantiates the panel under the first child of the FTUEUI object and
		// fills it with both levels.
		DelayExecute.Perform(2.0f, ()=> {
			var prefab = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/LevelUpPanel"));
			GameObject_Hierarchy.ChangeParent(prefab, FTUEUI.instance.gameObject.transform.GetChild(0).gameObject, false);
			prefab.transform.localScale = Vector3.one;
			prefab.transform.localPosition = Vector3.zero;
			
			LevelUpPanel t = prefab.GetComponent<LevelUpPanel>();
			t.SetData(oldlevel, newlevel);
			prefab.SetActive(true);
		});
	}

	void UpdateCamera()
	{
		float oldy = Camera.main.transform.position.y;
		
		float oldx = Camera.main.transform.position.x;
		// Targets 20 units ahead of the player but never left of x 35: a player at 10 gives 35 and
		// a player at 100 gives 120; y is kept and z is pinned at -35.
		float noroldx = Mathf.Max(gameObject.transform.position.x+camerafollowdistance, 35);
		float newx = Mathf.SmoothDamp(oldx, noroldx, ref velocity, smoothTime);
		Camera.main.transform.position = new Vector3(newx, oldy, -35);
	}

	public void UIMessage(FTUEUI.UIMessageInfo msg)
	{
		// Input that arrives before StartFTUE or after the last step is dropped.
		if (curevent == null) {
			return ;
		}
		curevent.UIMessage(msg);
	}

	public void PlayAnimation(UnitLogic.AnimationType ani)
	{
		int attachdollid = 30;
		characterani.PlayAnimation(ani, attachdollid);
	}

	public bool IsPlaying()
	{
		return curevent != null;
	}

	public bool IsWaitingUI()
	{
		// True while the current step is a prompt step waiting for input.
		return curevent as FTUEEventUI != null;
	}

	public bool IsFlying()
	{
		return curevent as FTUEEventFly != null;
	}

	public GameObject GetAsset(string name)
	{
		if (objectdict.ContainsKey(name) == false) {
			// Each name is instantiated from Objects/ on first request and the same instance is
			// returned afterwards, so all steps share one object per name.
			objectdict[name] = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/" + name));
		}
		return objectdict[name];
	}

	void OnTriggerEnter(Collider other) {
		if (other.name == "Speed_Ruby") {
			other.gameObject.SetActive(false);
			UISprite sprite = FTUEUI.instance.speedupbutton.FindChild("Prepare").GetComponent<UISprite>();

			// Each Speed_Ruby adds 0.05 to the speed-up fill; Ready turns on once the total passes
			// 0.95, about 19 or 20 pickups from empty depending on float rounding, and the SpeedUp
			// prompt resets both.
			if ((sprite.fillAmount += 0.05f) > 0.95f) {
				FTUEUI.instance.speedupbutton.FindChild("Ready").SetActive(true);
			}
		}
	}

	public void StartFTUE()
	{
		// Needs Start to have filled the list first; calling it again restarts whatever step is at
		// the head.
		this.curevent = this.ftuelist[0];
		this.curevent.Start();
	}
}
