// Stand-in for GoKit (global namespace): the timeline shared by tweens and chains (play, pause, restart, destroy, iterations).
public abstract class AbstractGoTween
{
	internal float duration;
	internal int iterations = 1;
	internal GoLoopType loopType = GoLoopType.RestartFromBeginning;
	private float elapsed;
	private bool playing;
	private bool prepared;
	private bool destroyed;

	public void play()
	{
		if (destroyed)
		{
			return;
		}
		playing = true;
		Go.Add(this);
	}

	public void pause()
	{
		playing = false;
		Go.running.Remove(this);
	}

	/// <summary>Goes back to the start values and plays from the beginning.</summary>
	public void restart()
	{
		if (prepared)
		{
			GoTo(0f);
		}
		elapsed = 0f;
		play();
	}

	public void destroy()
	{
		destroyed = true;
		pause();
	}

	internal virtual bool TargetGone()
	{
		return false;
	}

	internal abstract void Prepare();

	internal abstract void GoTo(float time);

	internal void Tick(float dt)
	{
		if (!playing)
		{
			return;
		}
		if (!prepared)
		{
			prepared = true;
			Prepare();
		}
		elapsed += dt;
		float total = iterations < 0 ? float.MaxValue : iterations * duration;
		if (duration <= 0f || elapsed >= total)
		{
			int n = iterations < 0 ? 1 : iterations;
			GoTo(loopType == GoLoopType.PingPong && n % 2 == 0 ? 0f : duration);
			pause();
			return;
		}
		int pass = (int)(elapsed / duration);
		float local = elapsed - pass * duration;
		GoTo(loopType == GoLoopType.PingPong && pass % 2 == 1 ? duration - local : local);
	}
}

public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}

public enum GoShakeType
{
	Scale,
	Eulers
}
