/*
 * Fills a room list entry's labels from a Photon RoomInfo, and joins that room once a connection
 * check has finished.
 */
using UnityEngine;
using UnityEngine.UI;



public class roomInfo : MonoBehaviour {

    public Text text_RoomName;
    public Text text_Mode;
    public Text text_Map;
    public Text text_Capacity;
    public Text text_HasPassword;
    public Text text_Type;

    private string roomName;
    private int modeIndex;
    private int mapIndex;
    private int capacityIndex;
    private bool hasPassword;
    private int typeIndex;

    public string password;

    [HideInInspector]
    public RoomInfo m_Room;

    public void GetInfo(RoomInfo r)
    {
       
        m_Room = r;
        roomName = m_Room.Name;

        capacityIndex = m_Room.MaxPlayers;

        // Both custom properties must be stored as int for these casts to succeed.
        modeIndex = (int)m_Room.CustomProperties["GameMode"];
        mapIndex = (int)m_Room.CustomProperties["MapNumber"];

        typeIndex = 0;
        hasPassword = false;



        text_RoomName.text = roomName;


        password = (string)r.CustomProperties["PassWord"];
       

        // Mode text is set only for the Normal and ZombieSurvival values, and map text only for
        // map 1; any other value leaves the label as it was.
        if ( modeIndex == RoomMode.Normal )
        {
            text_Mode.text = "데스매치";
        }

        if( modeIndex == RoomMode.ZombieSurvival )
        {
            text_Mode.text = "좀비모드";
        }
       

        if (mapIndex ==1 )
        {
            text_Map.text = "도시";
        }

        text_Capacity.text = r.PlayerCount.ToString() + " / " + r.MaxPlayers.ToString();
    }

    
    public void EnterRoom()
    {
                
        // The join is passed as a callback and runs only after the connection-check routine
        // finishes.
        MovementEffects.Timing.RunCoroutine(HttpMgr.instance.conCheck._ConnectionCheckRoutine(EnterRoomAfterConCheck));
    }

    public void EnterRoomAfterConCheck()
    {
        PhotonNetwork.JoinRoom(m_Room.Name);
        
    }

}
