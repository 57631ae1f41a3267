/*
 * Loads an LWF animation from dir plus realname, or from dir plus the object's name, and fits it
 * to the main camera's height. It then picks a shader. Each Update checks whether the root movie
 * has passed its last frame: in Once mode it stops the movie and calls finishcallback, and in Loop
 * mode it jumps back to loopstart. With optimize on, the movie only advances near the camera.
 * loadcallback is called when the load completes.
 */
using UnityEngine;

public class EffectAnimationObject : LWFObject {
	public enum AniType{
		Once,Loop
	}
	
	public string realname = string.Empty;
	public string dir = "LWF/Objects/";
	public AniType anitype;
	public int loopstart;
	public int framestart;
	public int framerate = -1;
	public bool bUserPremultiShader = true;
	public bool bUserAdditiveShader;
	public Color tintcolor = new Color(0.5f,0.5f,0.5f,0.5f);	
	public bool optimize = true;
	public Vector2 offset = Vector2.zero;
	
	// 加载完成后
	public System.Action loadcallback;
	
	// 动画播放完成
	public System.Action finishcallback;

	void Start () {		
		// An empty realname falls back to the GameObject's name, so dir "LWF/Objects/" and name
		// "Smoke" load "LWF/Objects/Smoke".
		string resname = realname == string.Empty ? dir + name : dir + realname;
		
		Camera cam = Camera.main;
		
		Load(resname, dir, "", 0, 1f, 0, cam, true,null,loadComplete);
		
		cam.rect = new Rect(0, 0, 1, 1);
		// The cast applies before doubling, so an orthographicSize of 3.5 gives a height of 6.
		int height = (int)cam.orthographicSize*2;
		FitForHeight(height);
		
		// The default of -1 keeps the frame rate stored in the LWF data.
		if(framerate > 0)
		  lwf.SetFrameRate(framerate);
		
		// 用户使用 shader
		UseShader();
	}
	
	void loadComplete(LWFObject obj)
	{
		if(loadcallback != null)
		  loadcallback();
	}
	
	// 设置 shader
	protected virtual void UseShader()
	{
		// If both flags are set, the premultiplied shader wins. If neither is set, the material
		// keeps its shader.
		if(bUserPremultiShader)
		{
			// 使用预乘shader
			Shader shader = Shader.Find ("LWF/PreMultipliedAlpha");
			gameObject.renderer.material.shader = shader;
		}else if(bUserAdditiveShader)
		{			
	        // 使用AdditiveShader
			Shader shader = Shader.Find ("Particles/Additive");
			gameObject.renderer.material.shader = shader;
			gameObject.renderer.material.SetColor("_TintColor",tintcolor);			
		}
	}
				
	public override void Update () {
		if(!callUpdate || lwf == null)
			return;
				
		if(lwf.rootMovie.currentFrame >= lwf.rootMovie.totalFrames )
		{
			if(anitype == AniType.Once)
			{
				lwf.rootMovie.Stop();
				if(finishcallback != null)
					finishcallback();
			}else if(anitype == AniType.Loop)
			{
				lwf.rootMovie.GotoAndPlay(loopstart);
			}
		}
		
		if(!optimize)
		{
			base.Update();
		}else
		{
			// 判断是否在摄像机视野附近,防止还没进入视野动画就播放完成了
			Vector3 pos = Camera.main.transform.position;
			// The object's position minus offset is compared with the camera. Beyond 120 units in
			// x or 60 in y, base.Update is skipped, so the movie does not advance.
			if(Mathf.Abs(this.gameObject.transform.position.x-offset.x - pos.x) > 120 || Mathf.Abs(this.gameObject.transform.position.y-offset.y - pos.y) > 60)
				return;
			
			base.Update();
		}		
	}
	
	public void StopAnimation()
	{
		if(lwf == null)
		  return;
		
		lwf.rootMovie.Stop();
	}
	
	public void StartAnimation()
	{
		if(lwf == null)
			return;
		
		// Restarts from framestart, not from loopstart.
		lwf.rootMovie.GotoAndPlay(framestart);
	}
	
	/// <summary>
	/// Freezes the movie on the given frame instead of where it currently is.
	/// </summary>
	public void StopAnimation(int frame)
	{
		if(lwf == null)
			return;
		
		lwf.rootMovie.GotoAndStop(frame);		
	}
}
