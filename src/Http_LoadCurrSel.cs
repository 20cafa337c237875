/*
 * Fetches the account's four current selections with the stored credentials and login order and
 * writes them into dmAccountDataManager.currentSelected.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using TanksMP;

public class Http_LoadCurrSel : HttpBase 
{
    // Use this for initialization
    void Awake()
    {
        m_httpWWW = new HttpWWW_json( HttpMgr.instance.ip + "currentselectload?packet=" );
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
        // Slots 0 to 3 hold character, rifle, pistol and sniper in the order Http_SaveCurrSel
        // sends them, so currentSelected needs at least four entries; a missing field stores 0.
        dmAccountDataManager.instance.currentSelected[0] = HttpMgr.GetConvertInt( _data, "curr_char" );
        dmAccountDataManager.instance.currentSelected[1] = HttpMgr.GetConvertInt( _data, "curr_rifle" );
        dmAccountDataManager.instance.currentSelected[2] = HttpMgr.GetConvertInt( _data, "curr_pistol" );
        dmAccountDataManager.instance.currentSelected[3] = HttpMgr.GetConvertInt( _data, "curr_sniper" );
    }
}
