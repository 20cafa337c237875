/*
 * Tells the server to end the session with the stored id, password and login order; the returned
 * result is read but nothing acts on it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Http_Logout : HttpBase
{
    // Use this for initialization
    void Awake()
    {
        m_httpWWW = new HttpWWW_json(HttpMgr.instance.ip + "logout?packet=");
    }

    protected override WWW GetWWW()
    {
        HttpWWW_json http = (HttpWWW_json)m_httpWWW;
        http.ClearData();
        http.SetData("user_id", dmAccountDataManager.instance.id);
        http.SetData("user_pw", dmAccountDataManager.instance.pw);
        http.SetData("login_order", dmAccountDataManager.instance.loginOrder);

        return http.GetWWW();
    }

    protected override void ReceiveData(Dictionary<string, object> _data)
    {
        // A missing result only logs an error through GetConvertInt.
        int result = HttpMgr.GetConvertInt(_data, "result");
    }
}
