/*
 * Fetches the account's coin and cash totals with the stored id, password and login order and
 * writes them into dmAccountDataManager.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Http_LoadCoinCash : HttpBase 
{
    // Use this for initialization
    void Awake()
    {
        m_httpWWW = new HttpWWW_json( HttpMgr.instance.ip + "coincashload?packet=" );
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
        // A missing or null field is logged and stored as 0, overwriting the local amount.
        dmAccountDataManager.instance.coin = HttpMgr.GetConvertInt( _data, "coin" );
        dmAccountDataManager.instance.cash = HttpMgr.GetConvertInt( _data, "cash" );
    }
}
