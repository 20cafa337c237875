/*
 * Two parallel lists keep each line and its expiry time; lines leave from the front on overflow or
 * expiry, then all are joined into one Text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TanksMP
{
	/// <summary>
	/// Kill feed: newest line last, each line leaves after lineTime seconds.
	/// </summary>
	public class dmKillTextScript : MonoBehaviour
	{
		public static dmKillTextScript instance;

		public Text killText;
		public float lineTime = 5f;
		public int maxLines = 5;

		private List<string> lines = new List<string>();
		private List<float> endTimes = new List<float>();

		void Awake()
		{
			instance = this;
		}

		public void AddKillText(string richText)
		{
			lines.Add(richText);
			endTimes.Add(Time.time + lineTime);
			// e.g. with maxLines 5, a sixth line pushes out the oldest.
			if (lines.Count > maxLines)
				RemoveFirst();
			Redraw();
		}

		void Update()
		{
			// Leaves early while the oldest line is still live, so quiet frames skip the redraw.
			if (endTimes.Count == 0 || endTimes[0] > Time.time)
				return;
			while (endTimes.Count > 0 && endTimes[0] <= Time.time)
				RemoveFirst();
			Redraw();
		}

		void RemoveFirst()
		{
			lines.RemoveAt(0);
			endTimes.RemoveAt(0);
		}

		void Redraw()
		{
			killText.text = string.Join("\n", lines);
		}
	}
}
