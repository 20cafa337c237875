// Stand-in for the LOD switcher component: it holds the fixed level of detail it was given.
using UnityEngine;

public class LODSwitcher : MonoBehaviour
{
	public int FixedLODLevel { get; private set; } = -1;

	public void SetFixedLODLevel(int level)
	{
		FixedLODLevel = level;
	}
}
