/*
 * Drives one round skill button in combat. Every 0.1 seconds it reads the bound skill and switches
 * between a disabled overlay, a ready marker and a cooldown fill with a countdown in seconds.
 * bEnable mirrors the skill's enabled flag, so the collider and the tutorial hint change only on
 * transitions. Until SetSkill binds a skill, the polling does nothing.
 */
using UnityEngine;

public class SkillCoolDown : MonoBehaviour {
	private GameObject ready;
	private GameObject prepare;
	private UISprite fill;
	private GameObject forbiden;
	private UILabel time;
	
	public SkillBase skill;
	
	private bool bEnable = true;
	
	private bool bAutoFire;
	
	void Awake () {
		this.ready = GameObjectVisitor.FindChild(this.gameObject, "Ready");
		this.prepare = GameObjectVisitor.FindChild(this.gameObject, "Prepare");
		this.forbiden = GameObjectVisitor.FindChild(this.gameObject, "forbiden");
		this.time = GameObjectVisitor.FindChild(this.prepare, "time").GetComponent<UILabel>();
		this.fill = GameObjectVisitor.FindChild(this.prepare, "fill").GetComponent<UISprite>();

		this.Reset();
		this.InvokeRepeating("UpdateRatio", 0.1f, 0.1f);
	}
	
	public float cdtime {
		get;
		set;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void UpdateRatio() {
		if(this.skill == null) {
			return;
		}
		
		this.forbiden.SetActive(!this.skill.bEnable);
		if(!this.skill.bEnable) {
			this.prepare.SetActive(false);
			this.ready.SetActive(false);
			
			if(this.bEnable) {
				// Turning off the collider stops clicks on the button while the skill is disabled.
				this.gameObject.GetComponent<BoxCollider>().enabled = false;
				this.bEnable = false;
				this.updateSkillHint(false);
			}
			
			return;
		}
		
		if(!this.bEnable) {
			this.gameObject.GetComponent<BoxCollider>().enabled = true;
			this.bEnable = true;
			this.updateSkillHint(true);
		}
		
		// GetRatio 0.25 gives a fill of 0.75, and a fill of 0 means the skill is ready; clamping
		// keeps out-of-range ratios within 0..1.
		float ratio = Mathf.Clamp(1f - this.skill.GetRatio(), 0f, 1f);
		
		fill.fillAmount = ratio;
		if(ratio == 0f) {
			if(!this.ready.activeSelf) {
				this.ready.SetActive(true);
			}
			if(this.prepare.activeSelf) {
				this.prepare.SetActive(false);
				this.updateSkillHint(true);
			}
		} else if(ratio > 0f) {
			// Rounded up, so 2.1 seconds left shows "3S".
			int countdown = Mathf.CeilToInt(this.skill.GetCountdown());
			if(this.ready.activeSelf) {
				this.ready.SetActive(false);
			}
			if(!this.prepare.activeSelf) {
				this.prepare.SetActive(true);
				this.updateSkillHint(false);
			}
			
			this.time.text = countdown + "S";
		}
	}
	
	private void updateSkillHint(bool show) {
		// Hints apply only in world 1 and only to skills 1 and 9; they show when the skill becomes
		// ready or enabled and are removed when it starts cooling or is disabled.
		if(UserData.instance.currentworld == 1) {
			if(skill.skillid == 1 || skill.skillid == 9) {
				if(show) {
					UIHandler.instance.ShowSkillHint(skill.skillid);
				} else {
					UIHandler.instance.RemoveSkillHint(skill.skillid);
				}
			}
		}
	}
	
	public void SetSkill(SkillBase value) {
		skill = value;
		SetSkillName(value.iconname);
		cdtime = value.cdtime;
	}
	public void SetSkillName(string name) {
		UISprite sprite = transform.GetComponent<UISprite>();
		// Uses the "_circle" variant of the skill icon, sized to 120 by 120.
		sprite.spriteName = name + "_circle";
		sprite.SetDimensions(120,120);
	}
	
	public bool IsAvailable() {
		return this.skill != null && this.skill.CanFire() && this.skill.bEnable;
	}
	
	public void Reset() {
		this.prepare.SetActive(false);
		this.ready.SetActive(false);
	}
}
