// Stands in for the LWF runtime (namespace LWF: LWF, Movie): no data is read and nothing is drawn; the root movie's frames count on.
using System;

namespace LWF
{
	public class Movie
	{
		int frame;
		bool playing = true;

		public Movie(int totalFrames)
		{
			this.totalFrames = totalFrames;
		}

		public int totalFrames { get; private set; }
		public int currentFrame { get { return frame + 1; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void GotoFrame(int frameNo) { frame = Math.Max(0, Math.Min(totalFrames - 1, frameNo - 1)); }
		public void GotoAndPlay(int frameNo) { GotoFrame(frameNo); Play(); }
		public void GotoAndStop(int frameNo) { GotoFrame(frameNo); Stop(); }

		internal void Exec()
		{
			if (playing)
				frame = frame + 1 < totalFrames ? frame + 1 : 0;
		}
	}

	public class LWF
	{
		public const int DefaultTotalFrames = 30;
		public Movie rootMovie = new Movie(DefaultTotalFrames);
		double frameRate = 30, progress;

		public void SetFrameRate(int frameRate)
		{
			if (frameRate > 0)
				this.frameRate = frameRate;
		}

		public void Exec(float tick = 0, object matrix = null, object colorTransform = null)
		{
			progress += tick;
			for (double step = 1 / frameRate; progress + 1e-6 >= step; progress -= step)
				rootMovie.Exec();
		}
	}
}
