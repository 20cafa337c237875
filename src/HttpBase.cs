/*
 * Subclasses build the request and handle the reply. Perform sets InProgress and starts a
 * coroutine that waits for the WWW and parses its text as a JSON object. On success it sets
 * Successful before calling ReceiveData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class HttpBase : MonoBehaviour
{
    public enum Progress { Idle, InProgress, Successful, Failed }

    protected HttpWWW m_httpWWW;
    protected Progress m_progress = Progress.Idle;

    protected abstract WWW GetWWW();
    protected abstract void ReceiveData( Dictionary<string, object> _data );

    public void Perform()
    {
        m_progress = Progress.InProgress;
        StartCoroutine( PerformRoutine( GetWWW() ) );
    }

    public void IdleProgress()
    {
        m_progress = Progress.Idle;
    }

    IEnumerator PerformRoutine( WWW www )
    {
        yield return www;

        Dictionary<string, object> data = null;
        if ( string.IsNullOrEmpty( www.error ) )
            data = GameDataEditor.Json.Deserialize( www.text ) as Dictionary<string, object>;

        // data stays null on a transport error and also when the text is valid JSON but not an
        // object, such as an array.
        if ( data == null )
        {
            Debug.Log( this.GetType() + " - 연결 오류 : " + ( www.error ?? www.text ) );
            m_progress = Progress.Failed;
            dmMessageBoxManager.instance.AddMessage( "연결 오류.", TanksMP.NetworkManagerCustom.GetInstance()._ExitGame );
            yield break;
        }

        m_progress = Progress.Successful;
        ReceiveData( data );
    }
}
