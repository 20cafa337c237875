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

	/// <summary>
	/// Shows nothing in this stub; the real AFPSCounter draws its enabled counters on screen.
	/// </summary>
	public class AFPSCounter : MonoBehaviour
	{
		public CounterData fpsCounter = new CounterData();
		public CounterData memoryCounter = new CounterData();
		public CounterData deviceInfoCounter = new CounterData();
	}
}
