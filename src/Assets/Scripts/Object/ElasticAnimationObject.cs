/*
 * Loads an LWF terrain animation and plays one of two frame ranges. Once stops at its end and
 * calls finishcallback. Loop jumps back to its start. With optimize on, the movie is advanced with
 * lwf.Exec rather than the full base update when far from the camera. loadcallback reports load
 * completion.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElasticAnimationObject : LWFObject {
	
	public enum AniType{
		None,
		Once,		
		Loop
	}
	
	public AniType curani;
	
	Dictionary<AniType,AnimationInfo> anidict;
	
	// 当前动画起始帧
	int curstart = -1;
	int curend = -1;
	
	bool curLoop;
	
	public Vector2 once;
	public Vector2 loop;	

	public string dir = "LWF/Terrain/";
	public string realname = string.Empty;
	
	// 加载完成后
	public System.Action loadcallback;
	
	// 动画播放完成
	public System.Action finishcallback;
	
	public bool optimize = true;
	public Vector2 offset = Vector2.zero;
	
	void InitAnidict()
	{
		if(anidict != null)
			return;
		
		anidict = new Dictionary<AniType, AnimationInfo>();
		// x is the start frame and y the end frame. Only Once is non-looping.
		anidict.Add(AniType.Once,new AnimationInfo((int)once.x,(int)once.y,false));
		anidict.Add(AniType.Loop,new AnimationInfo((int)loop.x,(int)loop.y,true));
	}
	
	void Start () {
		
		string resname = realname == string.Empty ? dir + name : dir + realname;
		
		Camera cam = Camera.main;
		
		Load(resname, dir, "", 0, 1f, 0, cam, true,null,loadComplete);
		
		cam.rect = new Rect(0, 0, 1, 1);
		int height = (int)cam.orthographicSize*2;
		FitForHeight(height);
		
		// 使用预乘shader
		Shader shader = Shader.Find ("LWF/PreMultipliedAlpha");
		gameObject.renderer.material.shader = shader;
	}
	
	void loadComplete(LWFObject obj)
	{
		if(loadcallback != null)
		  loadcallback();
	}
	
	public void PlayAnimation(AniType ani)
	{
		InitAnidict();
		
		// curani starts as None, so the first request for Once or Loop always runs.
		if(curani == ani)
			return;
		
		curani = ani;
		curstart = anidict[curani].start;
		curend = anidict[curani].end;
		curLoop = anidict[curani].bLoop;
		
		// Before lwf exists, the range is recorded but playback does not jump.
		if(lwf != null)
		{
		  lwf.rootMovie.GotoAndPlay(curstart);
		}
	}
	
	public override void Update ()
	{		
		if(lwf.rootMovie.currentFrame >= curend )
		{
			if(curLoop)
			{
			  lwf.rootMovie.GotoAndPlay(curstart);
			}else
			{
				lwf.rootMovie.Stop();
				// Raising curend to int.MaxValue keeps this branch from firing again, so
				// finishcallback runs once.
				curend = int.MaxValue;
				if(finishcallback != null)
					finishcallback();
			}
		}
		
		if(!optimize)
		{
			base.Update();
		}else
		{
		   // 判断是否在摄像机视野附近,防止还没进入视野动画就播放完成了
		   Vector3 pos = Camera.main.transform.position;		   
		   // Beyond 120 units in x or 60 in y of the camera, measured after subtracting offset,
		   // the movie is only executed, not fully updated.
		   if(Mathf.Abs(this.gameObject.transform.position.x-offset.x - pos.x) > 120 || Mathf.Abs(this.gameObject.transform.position.y-offset.y - pos.y) > 60)
		   {
		     lwf.Exec(Time.deltaTime,null,null);
		   }else
		   {
			 base.Update();
		   }
		}
	}
}
