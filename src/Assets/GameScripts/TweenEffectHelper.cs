/*
 * Plays short pop-up effects (defense, crush, silence, stone-rain light, kill count, added time,
 * HP loss, slow-down) on a given parent object. Each Play method looks for a child with a fixed
 * name under the parent, or instantiates it from a loaded asset, renames it and parents it so the
 * next call finds and reuses it. It then activates the child, resets its starting look and
 * restarts its tweens, attaching a callback to some tweens that deactivates the child when they
 * finish. The methods share no state apart from the lazily created singleton.
 */
using UnityEngine;
public class TweenEffectHelper{
    
    /// <summary>
    /// Backing field for the singleton, filled on the first read of instance.
    /// </summary>
    static TweenEffectHelper _inst;
    public TweenEffectHelper(){
        
    }
    public static TweenEffectHelper instance
    {
        get{
            // The instance is created on first access, with no locking around this check.
            if (_inst == null)
            {
                _inst = new TweenEffectHelper();    
            }
            return _inst;
        }
    }

    public void PlayDefenseEffect(GameObject go)
    {
        // The lookup uses the same name assigned on creation below, so only the first call
        // instantiates the asset and later calls reuse the child.
        GameObject defenselabel = GameObjectVisitor.FindChild(go,"DefenseEffect");
        if (defenselabel==null)
        {
            defenselabel = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/DefenseEffect"));
            defenselabel.name = "DefenseEffect";
            GameObject_Hierarchy.ChangeParent(defenselabel,go,false);
            // The position is set only when the child is created, so a reused label keeps wherever
            // it already is.
            defenselabel.transform.localPosition = new Vector3(0.3f,-1.7f,-50);
        }
        defenselabel.SetActive(true);
        // The color is reset to opaque white because the color tween restarted at the end changes
        // it.
        defenselabel.GetComponentInChildren<SpriteRenderer>().color = Color.white;
        TweenPosition[] movetween = defenselabel.GetComponentsInChildren<TweenPosition>();
        foreach(TweenPosition tween in movetween)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
            // Only tweens with a positive delay get the hide callback, so the label is deactivated
            // when the delayed tween finishes, not when an undelayed one does.
            if (tween.delay>0)
            {
                EventDelegate finisheddel = new EventDelegate(delegate(){
                    defenselabel.SetActive(false);
                });
                tween.onFinished.Add(finisheddel);
            }
        }
        // Only the first TweenScale found is restarted, and the prefab is expected to have one,
        // since calling ResetToBeginning on a null result throws.
        TweenScale scaletween = defenselabel.GetComponentInChildren<TweenScale>();
        scaletween.ResetToBeginning();
        scaletween.PlayForward();
        //  播放透明度动画
        TweenSpriteColor alphatween = defenselabel.GetComponentInChildren<TweenSpriteColor>();
        alphatween.Restart();
    }

    /// <summary>
    /// pos is applied only when the child is first created and is ignored on reuse.
    /// </summary>
    public void PlayWarCrushEffect(GameObject go, Vector3 pos){
        GameObject man = GameObjectVisitor.FindChild(go,"WarCrushMan");
        if (man == null)
        {
            man = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/WarCrush"));
            man.name =  "WarCrushMan";
            GameObject_Hierarchy.ChangeParent(man,go,false);
            man.transform.localPosition = pos;
        }
        man.SetActive(true);
        SpriteRenderer[] spriteRenders = man.GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer render in spriteRenders)
        {
            // Every sprite under the effect starts at white with 0.6 alpha before the tweens run.
            render.color = new Color(1,1,1,0.6f);
        }

        TweenPosition[] postions = man.GetComponentsInChildren<TweenPosition>();
        foreach(TweenPosition pos1 in postions)
        {
            pos1.ResetToBeginning();
            pos1.PlayForward();
        }

        TweenScale[] scales = man.GetComponentsInChildren<TweenScale>();
        foreach(TweenScale scale in scales)
        {
            scale.ResetToBeginning();
            scale.PlayForward();
        }

        TweenSpriteColor[] tweenColor = man.GetComponentsInChildren<TweenSpriteColor>();
        foreach(TweenSpriteColor spritecolor in tweenColor)
        {
            spritecolor.Restart();
            // Only color tweens delayed by more than 0.2 hide the effect, and oncomplete is
            // assigned rather than added, so each call replaces the earlier handler.
            if(spritecolor.delay>0.2f)
            {
                // 处理回调OnCompleted动画完成
                spritecolor.oncomplete = delegate(){
                    man.SetActive(false);
                };
            }
        }
    }

    /// <summary>
    /// Works like PlayDefenseEffect, but the position comes from the argument and every scale tween
    /// is restarted, not just the first.
    /// </summary>
    public void PlaySilenceTipEffect(GameObject go, Vector3 pos){
        GameObject silence = GameObjectVisitor.FindChild(go,"Silence");
        if (silence == null)
        {
            silence = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Silence"));
            silence.name =  "Silence";
            GameObject_Hierarchy.ChangeParent(silence, go, false);
            silence.transform.localPosition = pos;
        }
        silence.SetActive(true);
        silence.GetComponentInChildren<SpriteRenderer>().color = Color.white;
        TweenPosition[] locationtweens = silence.GetComponentsInChildren<TweenPosition>();
        foreach(TweenPosition tween in locationtweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
            if (tween.delay>0)
            {
                EventDelegate finishedDel = new EventDelegate(delegate(){
                    silence.SetActive(false);
                });
                tween.onFinished.Add(finishedDel);
            }
        }
        TweenScale[] scaletweens = silence.GetComponentsInChildren<TweenScale>();
        foreach(TweenScale tween in scaletweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
        TweenSpriteColor alphaTween = silence.GetComponentInChildren<TweenSpriteColor>();
        alphaTween.Restart();
    }

    /// <summary>
    /// Only scale tweens are restarted here, and the tween with a positive delay hides the light
    /// when it finishes.
    /// </summary>
    public void PlayStoneRainEffect(GameObject go, Vector3 pos){
        GameObject lighteffect = GameObjectVisitor.FindChild(go,"StoneRainLight");
        if (lighteffect == null)
        {
            lighteffect = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/StoneRainLight"));
            lighteffect.name =  "StoneRainLight";
            GameObject_Hierarchy.ChangeParent(lighteffect, go, false);
            lighteffect.transform.localPosition = pos;
        }
        lighteffect.SetActive(true);
        TweenScale[] scaletweens = lighteffect.GetComponentsInChildren<TweenScale>();
        foreach(TweenScale tween in scaletweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
            if (tween.delay>0)
            {
                EventDelegate finishedDel = new EventDelegate(delegate(){
                    lighteffect.SetActive(false);
                });
                tween.onFinished.Add(finishedDel);
            }
        }
    }
    /// <summary>
    /// The 0.08 scale and the (0, 15, 0) position are applied only when the child is created, and
    /// killtimes is written to its "shuzi" child.
    /// </summary>
    public void PlayKillBuffEffect(GameObject go, int killtimes)
    {
        GameObject killbuff = GameObjectVisitor.FindChild(go,"KillBuff");
        if (killbuff==null)
        {
            killbuff = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/KillBuff"));
            GameObject_Hierarchy.ChangeParent(killbuff,go,false);
            killbuff.transform.localScale = new Vector3(0.08f,0.08f,1);
            killbuff.transform.localPosition = new Vector3(0,15,0);
            killbuff.name = "KillBuff";
        }
        killbuff.SetActive(true);
        // Expects a child named "kill" carrying a TweenAlpha, and the end of that fade is what
        // deactivates the whole effect.
        TweenAlpha alphaTween = GameObjectVisitor.FindChild(killbuff,"kill").GetComponent<TweenAlpha>();
        alphaTween.ResetToBeginning();
        alphaTween.PlayForward();
        EventDelegate finishedDelegate = new EventDelegate(delegate()
        {
            killbuff.SetActive(false);
        });
        alphaTween.onFinished.Add(finishedDelegate);
        // Concatenating with an empty string turns the count into text, for example 3 becomes "3".
        GameObjectVisitor.FindChild(killbuff,"shuzi").GetComponent<UILabel>().text = killtimes+"";
    }

    public void PlayAddTimeEffect(GameObject go, float time)
    {
        GameObject timeLabel = GameObjectVisitor.FindChild(go,"TimeLabel");
        if (timeLabel==null)
        {
            timeLabel = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/TimeLabel"));
            GameObject_Hierarchy.ChangeParent(timeLabel,go,false);
            // Only the scale is set on creation, so the label keeps the prefab's own position.
            timeLabel.transform.localScale = new Vector3(0.1f,0.1f,1);
            timeLabel.name = "TimeLabel";
        }
        timeLabel.SetActive(true);
        TweenPosition moveTween = timeLabel.GetComponent<TweenPosition>();
        moveTween.ResetToBeginning();
        moveTween.PlayForward();
        EventDelegate finishedDelegate = new EventDelegate(delegate()
        {
            timeLabel.SetActive(false);
        });
        moveTween.onFinished.Add(finishedDelegate);
        // For example, time 2.5 gives "+2.5s", using the float's default string form.
        timeLabel.GetComponent<UILabel>().text = "+"+time+"s";
    }

    public void PlayReduceHPEffect(GameObject go, float reducehp)
    {
        GameObject hplabel = GameObjectVisitor.FindChild(go,"HPLabel");
        if (hplabel==null)
        {
            hplabel = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/HPLabel"));
            GameObject_Hierarchy.ChangeParent(hplabel,go,false);
            hplabel.transform.localScale = new Vector3(0.1f,0.1f,1);
            hplabel.name = "HPLabel";
        }
        hplabel.SetActive(true);
        // The end of the move tween deactivates the label.
        TweenPosition moveTween = hplabel.GetComponent<TweenPosition>();
        moveTween.ResetToBeginning();
        moveTween.PlayForward();
        EventDelegate finishedDelegate = new EventDelegate(delegate()
        {
            hplabel.SetActive(false);
        });
        moveTween.onFinished.Add(finishedDelegate);
        string reduceString ;
        // 0 shows "0", and any value below 1, including negatives, shows "-1", so a small hit
        // still reads as a loss. Larger values are rounded, so 12.6 gives "-13", while
        // Mathf.RoundToInt sends halves to the even integer, so 2.5 gives "-2".
        if (reducehp==0)
        {
            reduceString = "0";
        }else if(reducehp<1.0f)
        {
            reduceString = "-1";
        }else
        {
            reduceString = "-"+Mathf.RoundToInt(reducehp);
        }
        hplabel.GetComponent<UILabel>().text = reduceString;
    }
    /// <summary>
    /// The tip is neither moved nor scaled, and the end of its position tween hides it again.
    /// </summary>
    public void PlaySlowDownEffect(GameObject go)
    {
        GameObject slowdown = GameObjectVisitor.FindChild(go,"SlowDownTip");
        if(slowdown == null)
        {
            slowdown = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/SlowDownTip"));
            GameObject_Hierarchy.ChangeParent(slowdown,go,false);
            slowdown.name = "SlowDownTip";
        }
        slowdown.SetActive(true);

        TweenPosition moveTween = slowdown.GetComponent<TweenPosition>();
        moveTween.ResetToBeginning();
        moveTween.PlayForward();
        EventDelegate finishedDelegate = new EventDelegate(delegate()
        {
            slowdown.SetActive(false);
        });
        moveTween.onFinished.Add(finishedDelegate);
    }
}
