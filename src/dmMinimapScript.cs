/*
 * Draws a player-centred radar on a UI panel: a green centre marker for the local player, and one
 * marker for each other TanksMP.Player, green for the same team and red otherwise. Enabling the
 * object starts _WaitForInit, which waits for SetMinimapProperties to supply the player, builds
 * the centre marker once, fills the marker lists through AssignAgain and then starts _Run.
 * otherGameObject and otherPoints are parallel lists: index i in one pairs with index i in the
 * other.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using TanksMP;

public class dmMinimapScript : MonoBehaviour {
    public static dmMinimapScript instance;
	public RectTransform point_Inst;
	public RectTransform myPoint_Inst;
	public Transform player;
	List<GameObject> otherGameObject ;
	
	List<RectTransform> otherPoints;
	RectTransform centerPoint;
	
	public string[] teamTagName;
	
	public Color[] teamColor;
	public float mySightRange ;
	public float minimapRadius ;
	public Image minimap;
    public float actualMapWidth ;
    public float actualMapHeight ;

	float minimapWidth ;
	
	float minimapHeight ;
	
	float minimapRatio ;

	public int myTeamIndex = -1;
	/// <summary>
	/// Guards the one-time setup in _WaitForInit, so re-enabling the component does not create a
	/// second centre marker.
	/// </summary>
	bool isFirst = true;

	
	public static dmMinimapScript GetInstance(){return instance;}

    IEnumerator<float> _WaitForInit()
    {
        // Polls every 0.1 s until a player has been supplied; nothing below can run without it.
        while (player == null)
        {
            yield return MovementEffects.Timing.WaitForSeconds(0.1f);
        }
        if (isFirst)
        {
            isFirst = false;
            centerPoint = Instantiate(myPoint_Inst, new Vector3(0f, 0f, 0f), Quaternion.identity);
            centerPoint.transform.SetParent(transform);

            centerPoint.transform.localPosition = Vector2.zero;

            otherPoints = new List<RectTransform>();
            otherGameObject = new List<GameObject>();
            myTeamIndex = getTeam(player.gameObject);
            Color thisColor = myTeamIndex != -1 ? teamColor[myTeamIndex] : Color.white;
            centerPoint.gameObject.GetComponent<Image>().color = Color.green;

            minimapWidth = minimap.rectTransform.sizeDelta.x;

            minimapHeight = minimap.rectTransform.sizeDelta.y;

            // Gives UI units per world unit along the width; for example, a 500-wide image over a
            // 1000-wide map gives 0.5.
            minimapRatio = minimapWidth / actualMapWidth;
        }
        yield return MovementEffects.Timing.WaitForSeconds(0.5f);// wait Player initialized
        AssignAgain();
        MovementEffects.Timing.RunCoroutine(_Run().CancelWith(player.gameObject));
    }

    void Awake()
    {
        instance = this;
    }
	void OnEnable () {
        MovementEffects.Timing.RunCoroutine(_WaitForInit());
    }
    public void SetMinimapProperties(Transform _player, float _range)
	{
			player = _player;
			mySightRange = _range;
	}
	IEnumerator<float> _Run () {

		while(true){
				Vector2 playerVector2;
				// Maps world axes to minimap axes: world z becomes minimap x and negated world x
				// becomes minimap y, the same mapping used to scroll the map below.
				playerVector2.x = player.transform.position.z;
				
				playerVector2.y = -player.transform.position.x;
				
				for(int i = 0 ; i < otherGameObject.Count ;  i ++)
				{
					if(otherGameObject[i] == null)
						continue;
                if (otherGameObject[i].gameObject.activeInHierarchy)
                {
						// A marker is shown when the other player is an enemy within mySightRange,
						// is on the local team, or getTeam returns -1; every other case falls
						// through to hide it.
						if(myTeamIndex != getTeam(otherGameObject[i]) && Vector3.Distance(player.transform.position,otherGameObject[i].transform.position) < mySightRange || (myTeamIndex == getTeam(otherGameObject[i]) || getTeam(otherGameObject[i]) == -1))
						{
							if(!otherPoints[i].gameObject.activeInHierarchy)
								otherPoints[i].gameObject.SetActive(true);
							Vector2 otherVector2 ;
							
							otherVector2.x = otherGameObject[i].transform.position.z;
							
							otherVector2.y = -otherGameObject[i].transform.position.x;
							
							Vector2 distanceVector2 = playerVector2 - otherVector2;
							
							// Caps the offset at 20 world units and scales it by 3.5, so markers
							// stay within 70 units of the centre; for example, an offset of (30,
							// 40) has length 50, clamps to (12, 16) and lands at (42, 56).
							Vector2 positionVector2 = Vector2.ClampMagnitude( distanceVector2 , 20f) * 3.5f;
							
							otherPoints[i].transform.localPosition = positionVector2 ;
							continue;
						}
						
					}
					if(otherPoints[i].gameObject.activeInHierarchy)
						otherPoints[i].gameObject.SetActive(false);
				
				
				}

            float angle = player.transform.localEulerAngles.y;
			
			// Rotates the centre marker by the player's yaw with a 90-degree offset: yaw 90 gives
			// 0 and yaw 0 gives 90.
			centerPoint.transform.localRotation = Quaternion.Euler(0,0,-(angle-90));
			
			// Scrolls the map image by the player's position times minimapRatio, using the same
			// z/-x axis mapping as the markers.
			minimap.rectTransform.localPosition = new Vector3( player.transform.position.z * minimapRatio , - player.transform.position.x * minimapRatio , 0f) ;
					
			yield return MovementEffects.Timing.WaitForSeconds(0.01f);
			}
		}
    void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.Q))
        {
            AssignAgain();
        }
    }
	
	int getTeam(GameObject go)
	{
        // Objects without a PhotonView count as team 0; in ZombieSurvival zombies are 1 and
        // survivors 0, and in any mode other than Normal and ZombieSurvival every object is team
        // 0.
        if(go == null || go.GetPhotonView() == null)
        {
            return 0;
        }
        int teamIndex = 0;
        if (PhotonNetwork.room.GetMode() == RoomMode.Normal)
        {
            teamIndex = go.GetPhotonView().GetTeam();
        }
        if (PhotonNetwork.room.GetMode() == RoomMode.ZombieSurvival)
        {
            if (go.GetPhotonView().GetIsZombie())
            {
                teamIndex = 1;
            }
            else
            {
                teamIndex = 0;
            }
        }
        return teamIndex;
	}
	public void AssignAgain()
	{
        if (otherPoints == null || otherGameObject == null)
        {
            return;
        }
        // Destroys the old markers before the lists are cleared, so a rebuild leaves no stale UI
        // behind.
        foreach (RectTransform rect in otherPoints)
        {
            Destroy(rect.gameObject);
        }
		otherPoints.Clear();
		otherGameObject.Clear();
        myTeamIndex = getTeam(player.gameObject);
        foreach (TanksMP.Player otherPlayer in (UnityEngine.Object.FindObjectsOfType(typeof(TanksMP.Player)) as TanksMP.Player[]))
        {
            if (otherPlayer.gameObject == player.gameObject)
                continue;
            otherGameObject.Add(otherPlayer.gameObject);
        }
        // Creates one marker for each entry, in the same order, which keeps the index pairing that
        // _Run relies on.
        for (int i = 0; i < otherGameObject.Count; i++)
        {
            RectTransform thisOtherPoint = Instantiate(point_Inst, new Vector3(0f, 0f, 0f), Quaternion.identity);
            thisOtherPoint.transform.SetParent(transform);
            thisOtherPoint.transform.localPosition = Vector2.zero;
            thisOtherPoint.transform.localPosition = new Vector2(0f, 0f);

            int thisTeamIndex = getTeam(otherGameObject[i]);
            thisOtherPoint.gameObject.GetComponent<Image>().color = (myTeamIndex != thisTeamIndex) ? Color.red : Color.green;
            otherPoints.Add(thisOtherPoint);
        }
        centerPoint.gameObject.GetComponent<Image>().color = Color.green;

    }
}
