// Stand-in for the Unity engine: Animation, AnimationState and AnimationClip. Nothing moves; the
// states know which clip plays and, from the clip's length and wrap mode, when it ends.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	[System.Serializable]
	public class AnimationState
	{
		internal float startTime;
		public string name;
		public AnimationClip clip;
		public int layer;
		public bool enabled;

		internal bool Playing { get { return enabled && (clip.wrapMode == WrapMode.Loop || Time.time - startTime < clip.length); } }
	}

	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) states.Add(s = new AnimationState { name = newName });
			s.clip = clip;
		}

		public AnimationState this[string name] {
			get { return states.Find(s => s.name == name); }
		}

		public bool isPlaying { get { return states.Exists(s => s.Playing); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Playing; }

		// Plays the default clip; none is set here.
		public bool Play() { return false; }

		// Stops the other states of its layer; a state already playing goes on without rewinding.
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) {
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in states) if (o != s && o.layer == s.layer) o.enabled = false;
			if (!s.Playing) { s.enabled = true; s.startTime = Time.time; }
			return true;
		}

		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }

		public void Stop() { foreach (AnimationState s in states) s.enabled = false; }
	}
}
