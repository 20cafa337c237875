/*
 * Serializes the shop state from dmShopScript and uploads it with the stored credentials and login
 * order; the result is read and not acted on.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Http_SaveShopState : HttpBase 
{
    // Use this for initialization
    void Awake()
    {
        m_httpWWW = new HttpWWW_json( HttpMgr.instance.ip + "shopsave?packet=" );
    }

    protected override WWW GetWWW()
    {
        string ShopJson = dmShopScript.instance.SaveShopStateToJson();

        HttpWWW_json http = (HttpWWW_json)m_httpWWW;
        http.ClearData();
        http.SetData( "user_id", dmAccountDataManager.instance.id );
        http.SetData( "user_pw", dmAccountDataManager.instance.pw );
        // The shop JSON travels as a string value inside the request JSON; if it is null, SetData
        // logs an error and leaves the shop key out.
        http.SetData( "shop", ShopJson );
        http.SetData( "login_order", dmAccountDataManager.instance.loginOrder );

        return http.GetWWW();
    }

    protected override void ReceiveData( Dictionary<string, object> _data )
    {
        int result = HttpMgr.GetConvertInt( _data, "result" );
    }
}
