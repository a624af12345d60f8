// Stands in for Unity's animation components: Animation holds named clips (none without the art) and remembers what it was told to play; Animator reports its state. Nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		private readonly List<AnimationState> _states = new List<AnimationState>();
		private readonly List<string> _queue = new List<string>();

		private string playing;

		public bool isPlaying
		{
			// Stays true until Stop, as no clip ever ends here; in Unity it turns false when the
			// clip finishes.
			get { return playing != null; }
		}

		public AnimationState this[string name]
		{
			get { return Find(name); }
		}

		/// <summary>
		/// On an object standing for a missing prefab, every clip asked for is there (blank).
		/// </summary>
		private AnimationState Find(string name)
		{
			foreach (AnimationState s in _states)
			{
				if (s.name == name)
				{
					return s;
				}
			}
			if (go != null && go.placeholder && !string.IsNullOrEmpty(name))
			{
				AnimationState blank = new AnimationState { name = name };
				_states.Add(blank);
				return blank;
			}
			return null;
		}

		public bool Play(string animation)
		{
			if (Find(animation) == null)
			{
				return false;
			}
			playing = animation;
			_queue.Clear();
			return true;
		}

		public void CrossFade(string animation, float fadeLength)
		{
			// Plays at once with no fade, where Unity fades in over fadeLength.
			Play(animation);
		}

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = Find(animation);
			if (s != null)
			{
				// The weight is set at once, where Unity blends to it over fadeLength.
				s.weight = targetWeight;
			}
		}

		public AnimationState PlayQueued(string animation)
		{
			AnimationState s = Find(animation);
			if (s == null)
			{
				return null;
			}
			if (playing == null)
			{
				playing = animation;
			}
			else
			{
				_queue.Add(animation);
			}
			return s;
		}

		public void Stop()
		{
			playing = null;
			_queue.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return _states.ToArray().GetEnumerator();
		}
	}

	public sealed class AnimationState
	{
		public string name { get; set; }

		public float weight { get; set; }

		public WrapMode wrapMode { get; set; }

		public float speed { get; set; } = 1f;
	}

	public class Animator : Behaviour
	{
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}
}
