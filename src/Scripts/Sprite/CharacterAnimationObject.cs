/*
 * Plays character animations from an LWF movie by frame range. Each animation's start and end
 * frames come from inspector Vector2 fields and are looked up by type. PlayAnimation maps a
 * UnitLogic state to a range and jumps to its start. Update watches the end frame to loop, to
 * chain Lose into Lose_loop, to report completion, or to fall back to Run.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Frame range of one animation, from start to end, and whether it repeats.
/// </summary>
public class AnimationInfo
{
    public int start;
    public int end;
    public bool bLoop;

    public AnimationInfo(int start, int end, bool loop)
    {
        this.start = start;
        this.end = end;
        this.bLoop = loop;
    }
}

public class CharacterAnimationObject : LWFObject
{
	public enum AniType
	{
		NULL,
        Run,
        Fly,
		Jump,
        Jump2nd,
		RunAttack,
		FlyAttack,
		Idle,
		Win,
		Lose,
		Lose_loop,
		Death,
		Fall,
    };

	public System.Action loadcallback;
	public System.Action<AniType> Finishcallback;

	/// <summary>
	/// x is the start frame and y the end frame.
	/// </summary>
	public Vector2 run;
	public Vector2 fly;
	public Vector2 jump;
	public Vector2 jump2nd;
	public Vector2 runattack;
	public Vector2 flyattack;
	public Vector2 idle;
	public Vector2 win;
	public Vector2 lose;
	public Vector2 loseloop;
	public Vector2 death;
	public Vector2 fall;

    private int curstart = -1;
    private int curend = -1;

	public AniType curani;

	private Dictionary<AniType, AnimationInfo> anidict;
	
	private bool curLoop;

	/// <summary>
	/// Built once on first use, so later changes to the Vector2 fields are not seen. Death and Fall
	/// are marked looping, so they never reach Finishcallback.
	/// </summary>
	private void InitAnidict()
	{
		if(null != anidict)
		{
			return;
		}

		anidict = new Dictionary<AniType, AnimationInfo>();
		anidict.Add(AniType.Run, new AnimationInfo((int)run.x, (int)run.y, true));
		anidict.Add(AniType.Fly, new AnimationInfo((int)fly.x, (int)fly.y, true));
		anidict.Add(AniType.Jump, new AnimationInfo((int)jump.x, (int)jump.y, false));
		anidict.Add(AniType.Jump2nd, new AnimationInfo((int)jump2nd.x, (int)jump2nd.y, false));
		anidict.Add(AniType.RunAttack, new AnimationInfo((int)runattack.x, (int)runattack.y, false));
		anidict.Add(AniType.FlyAttack, new AnimationInfo((int)flyattack.x, (int)flyattack.y, false));
		anidict.Add(AniType.Idle, new AnimationInfo((int)idle.x, (int)idle.y, true));
		anidict.Add(AniType.Win, new AnimationInfo((int)win.x, (int)win.y, true));
		anidict.Add(AniType.Lose, new AnimationInfo((int)lose.x, (int)lose.y, false));
		anidict.Add(AniType.Lose_loop, new AnimationInfo((int)loseloop.x, (int)loseloop.y, true));
		anidict.Add(AniType.Death, new AnimationInfo((int)death.x, (int)death.y, true));
		anidict.Add(AniType.Fall, new AnimationInfo((int)fall.x, (int)fall.y, true));
	}

    void Start()
    {
		string lwfBasePath = string.Format("LWF/Character/");
		string lwfFilePath = lwfBasePath + gameObject.name;
		Load(lwfFilePath, lwfBasePath, string.Empty, 0, 1,0,Camera.main,true,null ,loadComplete);
				
		Camera lwfCamera = Camera.main;
		lwfCamera.rect = new Rect(0f, 0f, 1f, 1f);
		// The cast applies before doubling, so an orthographicSize of 5.5 gives 10.
		int height = (int)(lwfCamera.orthographicSize )* 2;		
		FitForHeight(height);
		
		// Replays an animation chosen before Start ran; a range starting at frame 0 is not
		// replayed here.
		if(curstart > 0)
			lwf.rootMovie.GotoAndPlay(curstart);

		Shader shader = Shader.Find("LWF/PreMultipliedAlpha");
		gameObject.renderer.material.shader = shader; 
	
    }

	private void loadComplete(LWFObject obj)
	{
		if(null != loadcallback)
		{
			loadcallback();
		}
	}

	public void PlayAnimation(UnitLogic.AnimationType state , int frameRate = 30)
	{
		InitAnidict();

		AniType type = AniType.NULL;

		switch(state)
		{
		case UnitLogic.AnimationType.Fly:
			type = AniType.Fly;
			break;
		case UnitLogic.AnimationType.Jump:
			type = AniType.Jump;
			break;
		case UnitLogic.AnimationType.Jump2nd:
	        type = AniType.Jump2nd;
			break;
		case UnitLogic.AnimationType.Attack:
			type = AniType.RunAttack;
			break;
		case UnitLogic.AnimationType.Idle:
			type = AniType.Idle;
			break;
		case UnitLogic.AnimationType.Win:
			type = AniType.Win;
			break;
		case UnitLogic.AnimationType.Lose:
			type = AniType.Lose;
			break;
		case UnitLogic.AnimationType.Lose_loop:
			type = AniType.Lose_loop;
			break;
		case UnitLogic.AnimationType.FlyAttack:
			type = AniType.FlyAttack;
			break;
		case UnitLogic.AnimationType.Death:
			type = AniType.Death;
			break;
		case UnitLogic.AnimationType.Fall:
			type = AniType.Fall;
			break;
		// Unmapped states, Run included, play Run.
		default:
			type = AniType.Run;
			break;
		}

		// Repeating the current animation is ignored, except RunAttack, which restarts on every
		// call.
		if(curani == type && curani != AniType.RunAttack)
		{
			return;
		}

		// A Run request is dropped until RunAttack reaches its end frame, so the attack finishes
		// first.
		if(curani == AniType.RunAttack && lwf.rootMovie.currentFrame < curend && type == AniType.Run)
		{
			return;
		}
		
		
		if(null != lwf)
		{
			lwf.SetFrameRate(frameRate);
		}

		curani = type;
		
		curstart = anidict[curani].start;
        curend = anidict[curani].end;
		
		curLoop = anidict[curani].bLoop;
		
		if(null != lwf)
			lwf.rootMovie.GotoAndPlay(curstart);
	}
    
    public override void Update()
    {
        // curend starts at -1, so before any PlayAnimation this branch is taken: it starts Run, or
        // calls Finishcallback with NULL if one is set.
        if (lwf.rootMovie.currentFrame >= curend)
        {
			if(curLoop)
			{
            	lwf.rootMovie.GotoAndPlay(curstart);
			}
			else if(curani == AniType.Lose)
			{
				PlayAnimation(UnitLogic.AnimationType.Lose_loop);
			}
			else if(null != Finishcallback)
			{
				Finishcallback(curani);
			}
			else
			{
				PlayAnimation(UnitLogic.AnimationType.Run);
			}
			

        }
		// When the object is more than 100 in x or 50 in y from the camera, the movie only
		// advances through lwf.Exec instead of base.Update.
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
