// Stand-in for the Unity engine: coroutines, the yield instructions and WWW reading local files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, EndOfFrame }
		static List<Coroutine> running = new List<Coroutine>();

		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		float resumeAt;
		int yieldFrame;
		internal bool done;

		Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		// Runs to the first yield at once, as Unity does; then EngineHost resumes it.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeSelfFlag) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, methodName);
			running.Add(co);
			co.Advance();
			return co;
		}

		void Advance()
		{
			while (!done) {
				IEnumerator top = stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					done = true;
					return;
				}
				if (!more) {
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				if (top.Current is IEnumerator) { stack.Push((IEnumerator)top.Current); continue; }
				wait = top.Current;
				yieldFrame = Time.frameCount;
				if (wait is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)wait).seconds;
				return;
			}
		}

		bool Ready(Phase phase)
		{
			if (owner.destroyed || !owner.gameObject.activeSelfFlag || !owner.gameObject.InScene) done = true;
			if (done) return false;
			if (wait is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (phase != Phase.Update || yieldFrame == Time.frameCount) return false;
			if (wait is WaitForSeconds) return Time.time >= resumeAt;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			return true;
		}

		// Each waiting coroutine goes on at most once; one waiting for another that just ended goes on too.
		internal static void Resume(Phase phase)
		{
			HashSet<Coroutine> advanced = new HashSet<Coroutine>();
			for (bool again = true; again; ) {
				again = false;
				foreach (Coroutine co in running.ToArray())
					if (!advanced.Contains(co) && co.Ready(phase)) { advanced.Add(co); co.Advance(); again = true; }
			}
			running.RemoveAll(co => co.done);
		}

		internal static void StopWhere(Predicate<Coroutine> match)
		{
			foreach (Coroutine co in running) if (match(co)) co.done = true;
		}

		internal static void Reset() { running = new List<Coroutine>(); }
	}

	// Reads a local file ("file://" path) at once; other URLs give no bytes. Dispose has nothing to release.
	public sealed class WWW : IDisposable
	{
		public readonly byte[] bytes = new byte[0];

		public WWW(string url)
		{
			// Unlike Unity's WWW, which loads in the background and reports a failure through its
			// error text, this stub reads the whole file inside the constructor; a missing or
			// unreadable file leaves bytes empty and reports nothing.
			try {
				bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
			} catch (Exception) {
			}
		}

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		public void Dispose() { }
	}
}
