/*
 * Plays named frame ranges (fly, caught) of an LWF animation, taken from Vector2 start/end pairs,
 * and loops the current range in Update. Far from the camera the movie still advances through
 * lwf.Exec instead of the base update.
 */
using UnityEngine;
using System.Collections.Generic;

// 精灵动画
public class EffectAnimationSpirit : EffectAnimationObject {
	public enum AnimationType{
		None,
		Fly,		// 飞翔
		Caught,		// 捕获
	}
	public AnimationType curani;
	
	Dictionary<AnimationType,AnimationInfo> anidict;
	
	// 当前动画起始帧
	int curstart = -1;
	int curend = -1;
	bool curLoop;
	
	// 飞翔的帧
	public Vector2 fly;
	// 被捕获的帧
	public Vector2 caught;
	
	/// <summary>
	/// Built lazily on first use. x is the start frame and y the end frame, truncated to int. Both
	/// ranges loop.
	/// </summary>
	void InitAnidict()
	{
		if(anidict != null)
			return;
		
		anidict = new Dictionary<AnimationType, AnimationInfo>();
		anidict.Add(AnimationType.Fly,new AnimationInfo((int)fly.x,(int)fly.y,true));
		anidict.Add(AnimationType.Caught,new AnimationInfo((int)caught.x,(int)caught.y,true));
	}
	
	// 播放动画
	public void PlayAnimation(AnimationType state)
	{
		if(lwf == null)
		  return;
		
		InitAnidict();
		
		// Asking again for the current state does nothing, so the range does not restart.
		if(curani == state)
			return;
		
		curani = state;
		curstart = anidict[curani].start;
		curend = anidict[curani].end;
		curLoop = anidict[curani].bLoop;
		
		lwf.rootMovie.GotoAndPlay(curstart);
	}	
	
	// 更新
	public override void Update ()
	{
		if(!callUpdate || lwf == null)
		  return;		
				
		if(lwf.rootMovie.currentFrame >= curend )
		{
			if(curLoop)
			  lwf.rootMovie.GotoAndPlay(curstart);
		}
		
		// Thresholds here are 100 and 50, with no offset subtracted.
		if(Mathf.Abs(this.gameObject.transform.position.x - Camera.main.transform.position.x) > 100 ||  Mathf.Abs(this.gameObject.transform.position.y - Camera.main.transform.position.y) > 50)
		{
			lwf.Exec(Time.deltaTime, null, null);
		}else
		{
			base.Update();
		}
	}
}
