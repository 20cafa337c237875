// Stand-in for the Fog of War package: revealers per faction; a position is revealed for a faction when an
// active revealer of that faction is within its vision range (horizontal distance). No terrain occludes sight.
using System.Collections.Generic;
using UnityEngine;

public class Revealer
{
	public float VisionRange;
	public int Faction;
	public readonly GameObject Object;

	public Revealer(float visionRange, int faction, float upVision, GameObject obj)
	{
		VisionRange = visionRange;
		Faction = faction;
		Object = obj;
	}
}

public static class FogOfWar
{
	static readonly List<Revealer> revealers = new List<Revealer>();

	// The faction whose sight the local view shows (FogOfWarManager.ShowFaction).
	public static int RevealFaction { get { return FogOfWarManager.current != null ? FogOfWarManager.current.faction : 0; } }

	public static void RegisterRevealer(Revealer revealer)
	{
		revealers.RemoveAll(r => r.Object == null);
		if (!revealers.Contains(revealer)) revealers.Add(revealer);
	}

	public static void UnRegisterRevealer(Revealer revealer)
	{
		revealers.Remove(revealer);
	}

	public static bool IsPositionRevealedByFaction(Vector3 position, int faction)
	{
		foreach (Revealer r in revealers)
		{
			if (r.Faction != faction || r.Object == null || !r.Object.activeInHierarchy) continue;
			Vector3 d = r.Object.transform.position - position;
			if (d.x * d.x + d.z * d.z <= r.VisionRange * r.VisionRange) return true;
		}
		return false;
	}
}

public class FogOfWarManager : MonoBehaviour
{
	internal static FogOfWarManager current;
	public int faction;

	void Awake()
	{
		current = this;
	}

	public void ShowFaction(int faction)
	{
		this.faction = faction;
		current = this;
	}
}
