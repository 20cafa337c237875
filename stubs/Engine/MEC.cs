// Stand-in for More Effective Coroutines (MEC): float coroutines stepped each frame by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
	public struct CoroutineHandle
	{
		internal Timing.Routine routine;
	}

	// A yielded float is the Time.time to resume at (0 or a past time: the next frame).
	public class Timing : MonoBehaviour
	{
		internal sealed class Routine
		{
			public IEnumerator<float> body;
			public float resumeAt;
			public Routine waitFor;
			public int frame;
			public bool done;
			public string tag;
		}

		static Timing runner;
		static Routine waitRequest;
		readonly List<Routine> routines = new List<Routine>();

		static Timing Runner
		{
			get
			{
				if (runner == null)
				{
					GameObject go = new GameObject("[MEC Timing]");
					DontDestroyOnLoad(go);
					runner = go.AddComponent<Timing>();
				}
				return runner;
			}
		}

		public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag = null)
		{
			Routine r = new Routine { body = coroutine, tag = tag };
			Runner.routines.Add(r);
			Step(r);
			return new CoroutineHandle { routine = r };
		}

		public static float WaitForSeconds(float seconds)
		{
			return Time.time + seconds;
		}

		public static float WaitUntilDone(CoroutineHandle handle)
		{
			if (handle.routine == null || handle.routine.done) return 0f;
			waitRequest = handle.routine;
			return float.PositiveInfinity;
		}

		public static void KillCoroutines()
		{
			if (runner == null) return;
			foreach (Routine r in runner.routines) r.done = true;
			runner.routines.Clear();
		}

		// Ends the coroutines run with this tag.
		public static void KillCoroutines(string tag)
		{
			if (runner == null) return;
			foreach (Routine r in runner.routines)
				if (r.tag == tag) r.done = true;
		}

		static void Step(Routine r)
		{
			Routine outer = waitRequest;
			waitRequest = null;
			r.frame = Time.frameCount;
			bool alive;
			try { alive = r.body.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); alive = false; }
			if (!alive) r.done = true;
			else
			{
				r.resumeAt = r.body.Current;
				r.waitFor = waitRequest;
			}
			waitRequest = outer;
		}

		void Update()
		{
			float now = Time.time;
			foreach (Routine r in routines.ToArray())
			{
				if (r.done || r.frame == Time.frameCount) continue;
				if (r.waitFor != null)
				{
					if (!r.waitFor.done) continue;
					r.waitFor = null;
				}
				else if (r.resumeAt > now) continue;
				Step(r);
			}
			routines.RemoveAll(r => r.done);
		}
	}
}

public static class MECExtensionMethods
{
	// Stops the coroutine once the object is destroyed or inactive.
	public static IEnumerator<float> CancelWith(this IEnumerator<float> coroutine, GameObject gameObject)
	{
		while (gameObject != null && gameObject.activeInHierarchy && coroutine.MoveNext())
			yield return coroutine.Current;
	}
}
