// Stand-in for Energy Bar Toolkit: the bar holds its value within its range; the renderer holds its bar colour.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
	public int valueMin = 0;
	public int valueMax = 100;
	int current;

	public int valueCurrent
	{
		get { return current; }
		set { current = Mathf.Clamp(value, valueMin, valueMax); }
	}
}

namespace EnergyBarToolkit
{
	public class FilledRendererUGUI : MonoBehaviour
	{
		public Color spriteBarColor = Color.white;
	}
}
