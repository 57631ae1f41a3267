/*
 * Floating label that waits until its skill name reaches the front of UIHandler's shared
 * skillnames list, then shows the name with position and alpha tweens and destroys itself when the
 * position tween ends. After cdtime it removes the name from the list, which lets the next label's
 * name come first.
 */
using UnityEngine;

public class SkillPrePareLabel : MonoBehaviour {

    private UILabel label;
    private TweenPosition tp;
    private TweenAlpha ta;
    public string curskill;

    public float cdtime = 0.5f;
    private bool bshow = false;

	// Use this for initialization
	void Start () {
	
        label = this.gameObject.GetComponent<UILabel>();
        tp = this.gameObject.GetComponent<TweenPosition>();
        ta = this.gameObject.GetComponent<TweenAlpha>();
        label.text = string.Empty;
        tp.enabled = false;
        ta.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
        // bshow keeps the label from restarting once triggered, even after curskill is cleared.
        if (bshow)
            return;
        if (UIHandler.instance.skillnames.Count == 0)
            return;

        if (UIHandler.instance.skillnames[0] == curskill)
        {
            showLabel();
        }
	}

    private void showLabel()
    {
        bshow = true;
        label.text = curskill;
        tp.enabled = true;
        tp.ResetToBeginning();
        tp.PlayForward();
        // Both tweens run for cdtime, the same delay used to release the list entry.
        tp.duration = cdtime;

        ta.enabled = true;
        ta.ResetToBeginning();
        ta.PlayForward();
        ta.duration = cdtime;
        
        EventDelegate ed = new EventDelegate(new EventDelegate.Callback(()=>
        {
            GameObject.Destroy(this.gameObject);
        }));

        tp.onFinished.Add(ed);

        DelayExecute.Perform(cdtime, () =>
		{
            UIHandler.instance.skillnames.Remove(curskill);
            curskill = null;        
            
        });
    }

}
