/*
 * Plays one-shot stamp effects from a shared LWF movie and rests on frame 0 between them.
 * PlayAnimation jumps to the range of Jump, Jump2nd or FallDown, while Fall just stops on frame 0.
 * Update returns the movie to frame 0 once the end frame is reached.
 */
using UnityEngine;
using System.Collections.Generic;


public class CharacterStampEffectObject : LWFObject
{
	public enum AniType
	{
		NULL,
		Jump,
        Jump2nd,
		Fall,
		FallDown,
    };

	public Vector2 jump;
	public Vector2 jump2nd;
	public Vector2 falldown;

    private int curstart = -1;
    private int curend = -1;

	public AniType curani;

	private Dictionary<AniType, AnimationInfo> anidict;
	
	private void InitAnidict()
	{
		if(null != anidict)
		{
			return;
		}

		anidict = new Dictionary<AniType, AnimationInfo>();
		anidict.Add(AniType.Jump, new AnimationInfo((int)jump.x, (int)jump.y, false));
		anidict.Add(AniType.Jump2nd, new AnimationInfo((int)jump2nd.x, (int)jump2nd.y, false));
		anidict.Add(AniType.FallDown, new AnimationInfo((int)falldown.x, (int)falldown.y, false));
	}

    void Start()
    {
		string lwfBasePath = string.Format("LWF/Character/Effect/");
		string lwfFilePath = lwfBasePath + "stamp";
		Load(lwfFilePath, lwfBasePath, string.Empty, 0, 1,0,Camera.main,true,null ,loadComplete);
				
		Camera lwfCamera = Camera.main;
		lwfCamera.rect = new Rect(0f, 0f, 1f, 1f);
		int height = (int)(lwfCamera.orthographicSize )* 2;		
		FitForHeight(height);

		Shader shader = Shader.Find("LWF/PreMultipliedAlpha");
		gameObject.renderer.material.shader = shader; 
	
    }

	private void loadComplete(LWFObject obj)
	{
		// Starts stopped on frame 0 until an effect is requested.
		lwf.rootMovie.GotoAndStop(0);
	}

	public void PlayAnimation(AniType ani)
	{
		InitAnidict();

		if(curani == ani)
		{
			return;
		}
		
		// Fall has no frame range; it only stops the movie and records the type.
		if(ani == AniType.Fall)
		{
			curani= ani;
			lwf.rootMovie.GotoAndStop(0);
			return;
		}

		curani = ani;
		
		curstart = anidict[curani].start;
        curend = anidict[curani].end;
		
		if(null != lwf)
			lwf.rootMovie.GotoAndPlay(curstart);
	}
    
    public override void Update()
    {
        // Before any PlayAnimation curend is -1, so the movie is held on frame 0 every frame.
        if (lwf.rootMovie.currentFrame >= curend)
        {
			// Resetting the jump types lets the same jump replay. FallDown stays current, so
			// repeated FallDown requests are ignored until another type is played.
			if(curani == AniType.Jump || curani == AniType.Jump2nd)
			{
				curani = AniType.NULL;
			}
            lwf.rootMovie.GotoAndStop(0);
			
        }

		if(Mathf.Abs(gameObject.transform.position.x - Camera.main.transform.position.x) > 100 ||
			Mathf.Abs(gameObject.transform.position.y - Camera.main.transform.position.y) > 50)
        {
            lwf.Exec(Time.deltaTime);
        }
        else
        {
            base.Update();
        }
    }
}
