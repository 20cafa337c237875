using UnityEngine;

// Fog of war revealer component - attach to any unit to have it reveal the fog around itself
public class RevealerScript : MonoBehaviour
{
    public Revealer _Revealer;              // Revealer object
    public float VisionRange = 6f;          // Vision range
    public int Faction;                     // Faction
    public float UpVision;                  // Extra vision which allows unit to see over small obstacles
    public GameObject[] Effects;            // Optional revealing effects which get turned on when this revealer is revealed
    public float TurnOffDelay;              // Optional delay between effects getting turned off - useful for enemy units, to allow them to walk away before hiding instantly
    public GameObject HideObject;           // Optional object which gets hidden / activated when fog of war state changes

    bool Hide;
    float StartTime;

    // Create revealer object and register it with the main FogOfWar manager
    public  void Start()
    {
        // _Revealer only exists after Start; the Change methods use it directly.
        _Revealer = new Revealer(VisionRange, Faction, UpVision, gameObject);
        FogOfWar.RegisterRevealer(_Revealer);

        if (HideObject == null) return;

        // Initial visibility follows whether the locally revealed faction already sees this
        // position.
        if (FogOfWar.IsPositionRevealedByFaction(transform.position, FogOfWar.RevealFaction))
        {
            HideObject.SetActive(true);
        }
        else
        {
            HideObject.SetActive(false);
        }
    }

    void Update()
    {
        if (HideObject == null) return;

        // Deactivate object if the revealing has stopped and the configured delay has passed
        if (Hide && Time.time >= StartTime + TurnOffDelay)
        {
			HideObject.SetActive(false);
        }

        // Update revealer's vision range - useful for buildings which can upgrade and extend vision
        _Revealer.VisionRange = VisionRange;

        // If this revealer doesn't belong to the currently revealed faction (usually human player) then activate or deactivate
        // it depending on whether the local revealing team can see this object
        if (Faction != FogOfWar.RevealFaction)
        {
            // Becoming visible shows the object at once. StartTime is set only on the first unseen
            // frame, so with TurnOffDelay 2 and sight lost at 10 s it hides at 12 s.
            if (FogOfWar.IsPositionRevealedByFaction(transform.position, FogOfWar.RevealFaction))
            {
                if (Hide)
                {
                    Hide = false;
                }
				HideObject.SetActive(true);
            }
            else
            {
                if (!Hide)
                {
                    StartTime = Time.time;
                    Hide = true;
                }
            }
        }
        else if (!HideObject.activeInHierarchy)
        {
            HideObject.SetActive(true);
        }
    }

    void OnDestroy()
    {
        // Unregister fog of war revealer if this object is destroyed
        if (_Revealer != null) FogOfWar.UnRegisterRevealer(_Revealer);
    }

    void OnDrawGizmos()
    {
        // Drawn one unit above the object; Unity looks the icon up in the Assets/Gizmos folder.
        Gizmos.DrawIcon(transform.position + Vector3.up, "Revealer.png");
    }

	// Change revealer's faction with this method - useful when capturing buildings
	public void ChangeFaction(int _Faction)
	{
		Faction = _Faction;

		// Re-registering around the change keeps the manager's registration in step with the new
		// faction.
		FogOfWar.UnRegisterRevealer(_Revealer);
		_Revealer.Faction = _Faction;
		FogOfWar.RegisterRevealer(_Revealer);
	}

	// Change both faction and vision range
	public void ChangeFactionAndRange(int _faction, float _visionRange)
	{
		Faction = _faction;
		VisionRange = _visionRange;

		// Same unregister, change, register order as ChangeFaction, applied to both values.
		FogOfWar.UnRegisterRevealer(_Revealer);
		_Revealer.Faction = _faction;
		_Revealer.VisionRange = _visionRange;
		FogOfWar.RegisterRevealer(_Revealer);
	}

	// Change revealing range with this method - useful when upgrading buildings and creating stronger units
	public void ChangeRange(float range)
	{
		VisionRange = range;

		FogOfWar.UnRegisterRevealer(_Revealer);
		_Revealer.VisionRange = range;
		FogOfWar.RegisterRevealer(_Revealer);
	}
}
