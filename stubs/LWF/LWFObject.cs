// Stands in for LWF's Unity component LWFObject: Load always succeeds at once, Update runs the frames, nothing is drawn.
using UnityEngine;

public delegate void LWFCallback(LWFObject lwfObject);

public class LWFObject : MonoBehaviour
{
	public LWF.LWF lwf;
	protected bool callUpdate;

	public virtual bool Load(string path, string texturePrefix = "", string fontPrefix = "", float zOffset = 0, float zRate = 1,
		int renderQueueOffset = 0, Camera camera = null, bool autoUpdate = true, object lwfDataCallback = null,
		LWFCallback lwfLoadCallback = null, LWFCallback lwfDestroyCallback = null, object handler = null, object rootMovieHandler = null)
	{
		lwf = new LWF.LWF();
		callUpdate = autoUpdate;
		if (lwfLoadCallback != null)
			lwfLoadCallback(this);
		return true;
	}

	public void FitForHeight(float stageHeight)
	{
	}

	public virtual void Update()
	{
		if (lwf != null && callUpdate)
			lwf.Exec(Time.deltaTime);
	}
}
