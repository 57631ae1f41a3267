/*
 * Plays an LWF animation in phases: Start first, then either a looping Floor or a one-shot Sky,
 * depending on gotofloor. Each phase's frame range comes from the start, floor and sky vectors,
 * with x as the first frame and y as the end frame. Start loads the file, and the load callback
 * begins the Start phase. Update watches the root movie's current frame, chaining to the next
 * phase or looping or stopping at the range end.
 */
using LWF;
using System.Collections.Generic;
using UnityEngine;

public class LockChainAnimationObject : LWFObject
{
    public enum AniType
    {
        NULL,
        Start,
        Floor,
        Sky    
    }
    
    public string dir = "LWF/Objects/";
    private AniType curani;
    private Dictionary<AniType, AnimationInfo> anidict;
    private bool curLoop;
    private bool startComplete;
    
    public string realname = string.Empty;
    public Vector2 start, floor, sky;
    public bool gotofloor;
    
    /// <summary>
    /// The value -1 means no phase chosen yet; Start replays a phase that PlayAnimation picked
    /// before the LWF existed.
    /// </summary>
    private int curstart = -1;
	private int curend = -1;
    
    /// <summary>
    /// Built once on first use, so start, floor and sky must be set before then; later changes to
    /// them are ignored.
    /// </summary>
    private void InitAnidict()
    {
        if(null != anidict)
            return;
        anidict = new Dictionary<AniType, AnimationInfo>();
        anidict.Add(AniType.Start, new AnimationInfo((int)start.x, (int)start.y, false));
        anidict.Add(AniType.Floor, new AnimationInfo((int)floor.x, (int)floor.y, true));
        anidict.Add(AniType.Sky, new AnimationInfo((int)sky.x, (int)sky.y, false));
    }
    
    private void Start()
    {
        // With no realname, the file name is the GameObject's name under dir.
        string filename = realname == string.Empty ? dir + gameObject.name : dir + realname;
        Camera maincamera = Camera.main;
        this.Load(filename, dir, string.Empty, 0, 1.0f, 0, maincamera, true, null, loadComplete, null, null, null);
        maincamera.rect = new Rect(0, 0, 1, 1);
        // Twice the orthographic size is the full visible height in world units.
        int disWidth = ((int)maincamera.orthographicSize) * 2;
        FitForHeight(disWidth);

        if(curstart > 0){
            base.lwf.rootMovie.GotoAndPlay(curstart);
        }
        
        Shader sh = Shader.Find("LWF/PreMultipliedAlpha");  
        gameObject.renderer.material.shader = sh;
    }
    
    void loadComplete(LWFObject obj)
    {
        this.PlayAnimation(AniType.Start);
    }
    
    public void PlayAnimation(AniType ani)
    {
        InitAnidict();
        // Start always restarts and clears startComplete; Floor or Sky are ignored until Start has
        // finished, and also when already playing.
        if(ani == AniType.Start)
        {
            startComplete = false;
        }
        else
        {
            if(!startComplete)
                return;
            if(curani == ani)
                return;
        }
        curani = ani;
        curstart = anidict[curani].start;
        curend = anidict[curani].end;
        curLoop = anidict[curani].bLoop;
        // If the LWF is not loaded yet, only the range is stored, and Start uses curstart later.
        if(lwf != null)
            base.lwf.rootMovie.GotoAndPlay(curstart);
    }

    public override void Update ()
    {
        if(base.lwf.rootMovie.currentFrame >= curend){
            if(curLoop){
                base.lwf.rootMovie.GotoAndPlay(curstart);
                return;
            }else{
                // Only the Start phase chains onward; a finished Sky phase stops on its end frame.
                if(curani == AniType.Start){
                    startComplete = true;
                    if(gotofloor)
                        PlayAnimation(AniType.Floor);   
                    else
                        PlayAnimation(AniType.Sky);
                }else{
                    base.lwf.rootMovie.Stop();
                    return;
                }
            }
        }

        // When the object is more than 100 units horizontally or 50 vertically from the camera,
        // the movie still advances through Exec but base.Update is skipped.
        if(Mathf.Abs(gameObject.transform.position.x - Camera.main.transform.position.x) > 100.0f || Mathf.Abs(gameObject.transform.position.y - Camera.main.transform.position.y) > 50.0f) {
            lwf.Exec(Time.deltaTime);
            return;
        }
        base.Update ();
    }
}
