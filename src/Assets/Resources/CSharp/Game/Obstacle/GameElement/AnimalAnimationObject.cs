/*
 * Plays an LWF movie for an animal unit and chooses a frame range for each movement state. The
 * ranges come from inspector Vector2 fields and are built lazily into a lookup. PlayAnimation
 * selects a range, and Update either loops it or falls back to Run when a one-shot range ends.
 * PlayAnimation may run before Start has loaded the movie; in that case it only records the range,
 * and Start jumps to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalAnimationObject : LWFObject
{
	public enum AniType
	{
		NULL,
		Run,
		Jump,
		Jump2nd,
		Fly,
		Fall,
	}

	private Dictionary<AniType, AnimationInfo> anidict;
	public string realname = string.Empty;
	public string dir = "LWF/Objects/";
	public AniType curani = AniType.Run;
	
	private int curstart = -1;
	private int curend = -1;
	
	private bool curLoop = false;
	
	public Vector2 run;
	public Vector2 jump;
	public Vector2 jump2nd;
	public Vector2 fly;
	public Vector2 fall;
	
	/// <summary>
	/// Each Vector2 holds the start frame in x and the end frame in y, truncated to int, so run
	/// (1,20) becomes frames 1 to 20, looping. Jump and Jump2nd are the only non-looping ranges.
	/// The lookup is built once, so later changes to the vectors are not picked up.
	/// </summary>
	private void InitAnidict()
	{
		if (anidict != null)
			return;
		anidict = new Dictionary<AniType, AnimationInfo>();
		anidict.Add(AniType.Run, new AnimationInfo((int)run.x, (int)run.y, true));
		anidict.Add(AniType.Jump, new AnimationInfo((int)jump.x, (int)jump.y, false));
		anidict.Add(AniType.Jump2nd, new AnimationInfo((int)jump2nd.x, (int)jump2nd.y, false));
		anidict.Add(AniType.Fly, new AnimationInfo((int)fly.x, (int)fly.y, true));
		anidict.Add(AniType.Fall, new AnimationInfo((int)fall.x, (int)fall.y, true));
	}
	
	void Start () {
		string filename = (realname == string.Empty) ? dir + name : dir + realname;
		Camera cam = Camera.main;
		
		Load(filename, dir, string.Empty, 0f, 1f, 0, (Camera)cam);
		
		cam.rect = new Rect(0, 0, 1, 1);
		
		// The cast binds before the multiply, so an orthographic size of 5.5 gives 5 * 2 = 10.
		int h = (int)cam.orthographicSize * 2;
		FitForHeight(h);
		
		// A range requested before loading is replayed here, but only when its start frame is
		// above 0.
		if (curstart > 0)
		{
			lwf.rootMovie.GotoAndPlay(curstart);
		}
		
		var shader = Shader.Find("LWF/PreMultipliedAlpha");
		renderer.material.shader = shader;
	}

	public void PlayAnimation(UnitLogic.AnimationType state)
	{
		InitAnidict();
		AniType s = AniType.NULL;
		switch (state)
		{
		case UnitLogic.AnimationType.Jump:
			s = AniType.Jump;
			break;
		case UnitLogic.AnimationType.Jump2nd:
			s = AniType.Jump2nd;
			break;
		case UnitLogic.AnimationType.Fly:
			s = AniType.Fly;
			break;
		case UnitLogic.AnimationType.Fall:
			s = AniType.Fall;
			break;
		default:
			s = AniType.Run;
			break;
		}
		// Asking for the state already playing does nothing, unless no range has been chosen yet
		// (curstart still -1).
		if (curani == s && curstart >= 0)
			return;
		curani = s;
		curstart = anidict[curani].start;
		curend = anidict[curani].end;
		curLoop = anidict[curani].bLoop;
		if(lwf != null){
			lwf.rootMovie.GotoAndPlay(curstart);
		}
	}
	
	public override void Update ()
	{
		// Before any range is chosen, curend is -1, so the first Update always passes this test
		// and, with curLoop false, starts Run.
		if (lwf.rootMovie.currentFrame >= curend)
		{
			if (curLoop)
			{
				lwf.rootMovie.GotoAndPlay(curstart);
			}
			else
			{
				PlayAnimation(UnitLogic.AnimationType.Run);
			}
		}
		
		// When the object is more than 100 units away horizontally or more than 50 vertically from
		// the main camera, the movie only advances through lwf.Exec instead of the base update.
		if (Mathf.Abs (gameObject.transform.position.x - Camera.main.transform.position.x) > 100f ||
            Mathf.Abs (gameObject.transform.position.y - Camera.main.transform.position.y) > 50f) {
            lwf.Exec(Time.deltaTime);
        } else {
            base.Update();
        }
	}
}
