/*
 * Asks the server whether this client's login is still current by sending the stored id, password
 * and login order, and runs a routine that starts the request, waits for it and acts on the stored
 * result.
 */
using UnityEngine;
using System.Collections.Generic;

public class Http_ConCheck : HttpBase 
{
    // Use this for initialization
    void Awake()
    {
        m_httpWWW = new HttpWWW_json( HttpMgr.instance.ip + "concheck?packet=" );
    }

    protected override WWW GetWWW()
    {
        HttpWWW_json http = (HttpWWW_json)m_httpWWW;
        http.ClearData();
        http.SetData( "user_id", dmAccountDataManager.instance.id );
        http.SetData( "user_pw", dmAccountDataManager.instance.pw );
        http.SetData( "login_order", dmAccountDataManager.instance.loginOrder );

        return http.GetWWW();
    }

    protected override void ReceiveData( Dictionary<string, object> _data )
    {
        // A missing or null result becomes 0, which the routine treats as a valid login.
        m_result = HttpMgr.GetConvertInt( _data, "result" );
    }

    int m_result;

    // result 0 : 지금 로그인이 유효하다 -> onOk. 그 외 : 다른 곳에서 다시 로그인됨. 연결 실패는 HttpBase 가 알린다.
    public IEnumerator<float> _ConnectionCheckRoutine( System.Action onOk )
    {
        Perform();
        // Yields once per step until the request leaves InProgress, so m_result is read only
        // afterwards.
        while ( m_progress == Progress.InProgress )
            yield return 0f;

        if ( m_progress != Progress.Successful )
            yield break;

        if ( m_result == 0 )
            onOk();
        else
            TanksMP.NetworkManagerCustom.GetInstance().ExitGameByDoubleLogin();
    }
}
