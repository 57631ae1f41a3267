using UnityEngine;

/// <summary>
/// Runs a start animation once StartAnimation is called. Update pauses the bird and board tweens
/// while GameManager reports the game is not playing and resumes them when it plays again. It then
/// fades the rope and board out and finally deactivates the object.
/// </summary>
public class StartIndicator : MonoBehaviour {
	
	public GameObject birdimage;
	public GameObject birdani;
	public SpriteRenderer roap, board;
	
	private bool bStartAnimation;
	private bool bPaused;
	private float lastime = 1.0f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(bStartAnimation)
		{
			if(!bPaused && GameManager.instance && !GameManager.instance.IsPlaying())
			{
				bPaused = true;
				TweenPosition tp = birdani.GetComponent<TweenPosition>();
				tp.enabled = false;

				TweenPosition tp1 = board.GetComponent<TweenPosition>();
				tp1.enabled = false;
				return;
			}
			else if(bPaused && GameManager.instance && GameManager.instance.IsPlaying())
			{
				bPaused = false;
				TweenPosition tp = birdani.GetComponent<TweenPosition>();
				tp.enabled = true;

				TweenPosition tp1 = board.GetComponent<TweenPosition>();
				tp1.enabled = true;
			}

			// The countdown advances only while playing, because the pausing branch returns first.
			lastime -= Time.deltaTime;
			if(lastime < 0)
			{
				// The object deactivates when lastime drops below -5, about six seconds of play
				// after the start.
				if(lastime < -5)
				{
					this.gameObject.SetActive(false);
				}
				return;
			}
		
			// Alpha is half the remaining time, e.g. 0.5 at the start and 0.25 after half a
			// second; once lastime goes negative the last color written stays.
			roap.color = new Color(1,1,1,lastime * 0.5f);
			board.color = new Color(1,1,1,lastime * 0.5f);
		}
	}
	
	public void StartAnimation() {
		birdimage.SetActive(false);
		birdani.SetActive(true);
		TweenPosition tp = birdani.GetComponent<TweenPosition>();
		tp.enabled = true;
		tp.PlayForward ();
		bStartAnimation = true;

		TweenPosition tp1 = board.GetComponent<TweenPosition>();
		tp1.enabled = true;
		tp1.PlayForward ();
	}
}
