/*
 * Drives a head icon for either the player or an NPC. A mask shows the HP that has been lost, and
 * a highlight fill grows while a skill is being prepared. SetPlayer has to run first, because it
 * picks the icon and mask that the other methods use. SkillPrepare swaps in the skill's sprite,
 * and Update fills the highlight until the preparation time passes and then calls ResetIcon.
 */
using UnityEngine;

public class HeadIconHandler : MonoBehaviour {
    UISprite highlight;
    GameObject npc;
    GameObject player;
    UISprite activeicon;
    UISprite activemask;
    string originicon;

    float preparetime;
    float curtime;
    
    void Awake () {
        highlight = GameObjectVisitor.FindChild(gameObject, "highlight").GetComponent<UISprite>();
        npc = GameObjectVisitor.FindChild(gameObject, "npc");
        player = GameObjectVisitor.FindChild(gameObject, "player");
    }
	
	/// <summary>
	/// The fill grows from 0 to 1 over preparetime seconds; for example, 0.5 s into a 2 s
	/// preparation gives 0.25.
	/// </summary>
	void Update () {
        if (preparetime > 0) {
            curtime += Time.deltaTime;
            highlight.fillAmount = curtime / preparetime;
            if (curtime > preparetime)
                ResetIcon();
        }
    }
    
    /// <summary>
    /// The mask fill is the fraction of HP lost: hp 0.7 gives 0.3, clamped to the 0–1 range.
    /// </summary>
    public void SetHPValue(float hp) {
        if (activemask != null)
            activemask.fillAmount =  Mathf.Clamp(1 - hp, 0.0f, 1.0f);
    }

    /// <summary>
    /// Shows only the chosen icon and moves the highlight to match it: to the origin for the
    /// player, or 65 units up for an NPC. The sprite in use at this point is saved as the icon
    /// ResetIcon restores.
    /// </summary>
    public void SetPlayer(bool isPlayer)
    {
        if (isPlayer)
        {
            activeicon = player.GetComponent<UISprite>();
            activeicon.GetComponent<UISprite>().spriteName = "icon_mypoint";
            activemask = GameObjectVisitor.FindChild(player, "mask").GetComponent<UISprite>();
            highlight.gameObject.transform.localPosition = Vector3.zero;
            npc.gameObject.SetActive(false);
        }
        else
        {
            activeicon = GameObjectVisitor.FindChild(npc, "icon").GetComponent<UISprite>();
            activemask = GameObjectVisitor.FindChild(npc, "mask").GetComponent<UISprite>();
            highlight.gameObject.transform.localPosition = new Vector3(0, 65, 0);
            player.gameObject.SetActive(false);
        }

        originicon = activeicon.GetComponent<UISprite>().spriteName;
    }
    
    /// <summary>
    /// Times below 0.01 s are ignored, leaving any preparation already running as it is.
    /// </summary>
    public void SkillPrepare(string skill, float time) {
        if (time < 0.01)
            return;

        activeicon.GetComponent<UISprite>().spriteName = skill + "_circle";
        preparetime = time;
        curtime = 0;
        highlight.enabled = true;
        highlight.fillAmount = 1;
    }
    
    public void ResetIcon() {
        activeicon.GetComponent<UISprite>().spriteName = originicon;
        highlight.enabled = false;
    }
}
