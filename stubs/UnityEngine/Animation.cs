// Stand-in for the Unity engine (UnityEngine): legacy Animation, AnimationState, AnimationClip, ParticleSystem.
// Nothing is drawn: a state's time runs with the game time by its speed, and it stops at its end unless it loops.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0, StopAll = 4
	}

	public class AnimationClip : Object
	{
		// settable here (not in Unity); a clip the stand-in makes up for an unknown name lasts one second
		public float length = 1f;
		public float frameRate = 30f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		float baseTime;
		float startedAt;
		float stateSpeed = 1f;
		bool playing;

		public string name;
		public AnimationClip clip;
		public WrapMode wrapMode;
		public float weight = 1f;
		public int layer;

		public float length { get { return clip == null ? 0f : clip.length; } }

		public bool enabled
		{
			get { Advance(); return playing; }
			set
			{
				if (value != playing)
				{
					baseTime = time;
					startedAt = Time.time;
					playing = value;
				}
			}
		}

		public float speed
		{
			get { return stateSpeed; }
			set
			{
				baseTime = time;
				startedAt = Time.time;
				stateSpeed = value;
			}
		}

		public float time
		{
			get
			{
				Advance();
				return playing ? baseTime + (Time.time - startedAt) * stateSpeed : baseTime;
			}
			set
			{
				baseTime = value;
				startedAt = Time.time;
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		void Advance()
		{
			if (!playing || wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever)
			{
				return;
			}
			float t = baseTime + (Time.time - startedAt) * stateSpeed;
			if ((stateSpeed > 0f && t + Time.Epsilon >= length) || (stateSpeed < 0f && t <= Time.Epsilon))
			{
				playing = false;
				baseTime = 0f;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in states)
				{
					if (s.name == name)
					{
						return s;
					}
				}
				// An unknown name adds a new state with a made-up clip instead of giving null as
				// Unity does, so Play, Stop and this indexer never fail on a name that has no
				// clip.
				AnimationClip made = new AnimationClip();
				made.name = name;
				AddClip(made, name);
				return states[states.Count - 1];
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = new AnimationState();
			s.name = newName;
			s.clip = clip;
			s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
			states.Add(s);
		}

		public int GetClipCount()
		{
			return states.Count;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states)
				{
					if (s.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			foreach (AnimationState s in states)
			{
				if (s.name == name && s.enabled)
				{
					return true;
				}
			}
			return false;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			foreach (AnimationState s in states)
			{
				if (s != state)
				{
					s.enabled = false;
				}
			}
			if (!state.enabled && state.speed >= 0f && state.time >= state.length)
			{
				state.time = 0f;
			}
			state.enabled = true;
			// Always true here, even for a name with no real clip, where Unity's Play gives false.
			return true;
		}

		public bool Play(string animation, PlayMode mode)
		{
			// The mode is ignored: every other state is stopped, even under StopSameLayer, where
			// Unity stops only states on the same layer.
			return Play(animation);
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			// No fade here: the fade length is ignored and the animation switches at once, as with
			// Play.
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			s.enabled = false;
			s.time = 0f;
		}

		public void Rewind()
		{
			foreach (AnimationState s in states)
			{
				s.time = 0f;
			}
		}

		/// <summary>
		/// Does nothing here, where Unity applies the current state of every animation to the
		/// object.
		/// </summary>
		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(states).GetEnumerator();
		}
	}

	public class ParticleSystem : Component
	{
		bool playing;
		bool paused;

		public bool loop = true;
		public float duration = 5f;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public Color startColor = Color.white;
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		public float playbackSpeed = 1f;
		public int particleCount;

		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing; } }

		public void Play()
		{
			playing = true;
			paused = false;
		}

		public void Play(bool withChildren)
		{
			Play();
		}

		public void Stop()
		{
			playing = false;
			paused = false;
		}

		public void Stop(bool withChildren)
		{
			Stop();
		}

		public void Pause()
		{
			paused = true;
		}

		public void Clear()
		{
			particleCount = 0;
		}

		public void Emit(int count)
		{
			particleCount += count;
		}
	}
}
