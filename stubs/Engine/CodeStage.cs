// Stand-in for CodeStage Anti-Cheat Toolkit (obscured types, plain values here) and Advanced FPS Counter.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IFormattable
	{
		int value;

		public static implicit operator ObscuredInt(int v) { return new ObscuredInt { value = v }; }
		public static implicit operator int(ObscuredInt o) { return o.value; }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredFloat : IFormattable
	{
		float value;

		public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat { value = v }; }
		public static implicit operator float(ObscuredFloat o) { return o.value; }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
	}
}

namespace CodeStage.AdvancedFPSCounter
{
	[Serializable]
	public class CounterData
	{
		public bool Enabled = true;
	}

	[Serializable]
	public class FPSCounterData : CounterData
	{
		public int LastValue;
		int frames;
		float elapsed;

		internal void Count(float deltaTime)
		{
			frames++;
			elapsed += deltaTime;
			if (elapsed < 0.5f) return;
			LastValue = Mathf.RoundToInt(frames / elapsed);
			frames = 0;
			elapsed = 0f;
		}
	}

	public class AFPSCounter : MonoBehaviour
	{
		public FPSCounterData fpsCounter = new FPSCounterData();
		public CounterData memoryCounter = new CounterData();
		public CounterData deviceInfoCounter = new CounterData();

		void Update()
		{
			if (fpsCounter.Enabled) fpsCounter.Count(Time.deltaTime);
		}
	}
}
