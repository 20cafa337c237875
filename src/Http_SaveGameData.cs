/*
 * Uploads the account's match totals, coin, experience and current selections to the server; the
 * reply's result is read but not acted on.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using TanksMP;

public class Http_SaveGameData : HttpBase
{
    // Use this for initialization
    void Awake()
    {
        m_httpWWW = new HttpWWW_json( HttpMgr.instance.ip + "resultsave?packet=" );
    }

    protected override WWW GetWWW()
    {
        HttpWWW_json http = (HttpWWW_json)m_httpWWW;
        http.ClearData();
        http.SetData( "user_id", dmAccountDataManager.instance.id );
        // Unlike the other save requests, this one adds no login_order.
        http.SetData( "user_pw", dmAccountDataManager.instance.pw );

        // These keys are the ones Http_LoadGameData reads, so the two lists must change together;
        // each local total is sent as it stands, not as a difference.
        http.SetData( "record", dmAccountDataManager.instance.totalrecord );
        http.SetData( "coin"   , dmAccountDataManager.instance.coin );
        http.SetData( "curr_char", dmAccountDataManager.instance.currentSelected[0] );
        http.SetData( "curr_rifle", dmAccountDataManager.instance.currentSelected[1] );
        http.SetData( "curr_pistol", dmAccountDataManager.instance.currentSelected[2] );
        http.SetData( "curr_sniper", dmAccountDataManager.instance.currentSelected[3] );
        http.SetData( "assi"   , dmAccountDataManager.instance.totalassi);
        http.SetData( "death"   , dmAccountDataManager.instance.totaldeath);
        http.SetData( "kill"    , dmAccountDataManager.instance.totalkill);
        http.SetData( "exp" , dmAccountDataManager.instance.exp );

        return http.GetWWW();
    }

    protected override void ReceiveData( Dictionary<string, object> _data )
    {
        int result = HttpMgr.GetConvertInt( _data, "result" );
    }
}
