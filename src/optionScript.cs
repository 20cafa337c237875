/*
 * Applies frame-rate and screen-sleep settings at start, then watches keys: Menu toggles the debug
 * console, and Escape in the Intro scene exits through the network manager.
 */
using UnityEngine;
using Opencoding.Console;
using UnityEngine.SceneManagement;
using TanksMP;



public class optionScript : MonoBehaviour {

    public bool lcd_turn_on;
    public int target_frame_rate;
    public bool consoleState;

    // Use this for initialization
    void Start () {
	    // Zero counts as unset and falls back to 30 frames per second.
	    if( target_frame_rate == 0 )
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = target_frame_rate;
        }

        if( lcd_turn_on == true )
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        } 
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.Menu))
        {
            if( !consoleState )
            {
                DebugConsole.Instance.ShowConsoleInstantly();
            }    
            else
            {
                DebugConsole.Instance.HidePopups();

            }
            // consoleState follows the console only through this key, so its starting value must
            // match the console's real state.
            consoleState = !consoleState;
            
        }

        if ( Input.GetKeyDown( KeyCode.Escape ))
        {
            if( SceneManager.GetActiveScene().name == "Intro" )
            { 
                TanksMP.NetworkManagerCustom.GetInstance()._ExitGame();
            }
        }
    }
}
