/*
 * Fetches the server's latest version and compares it with the local one to choose between going
 * on to login, asking for an update, or exiting.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using TanksMP;

public class Http_LoadVersion : HttpBase 
{
    void Awake()
    {
        m_httpWWW = new HttpWWW_json( HttpMgr.instance.ip + "get_last_version" );
    }

    protected override WWW GetWWW()
    {
        // No query is added; GetRowWWW requests the endpoint URL as it is.
        return m_httpWWW.GetRowWWW();
    }

    protected override void ReceiveData( Dictionary<string, object> _data )
    {
        // client_version holds the server's value, and a missing field becomes empty and takes the
        // error branch; the match is an exact string compare, so "1.2" against "1.2.0" asks for an
        // update.
        string client_version = HttpMgr.GetConvertString(_data, "version");

        if ( string.IsNullOrEmpty(client_version) || string.IsNullOrEmpty(dmAccountDataManager.instance.version) )
        {
            dmMessageBoxManager.instance.AddMessage("연결 오류", TanksMP.NetworkManagerCustom.GetInstance()._ExitGame );
        }
        else if ( dmAccountDataManager.instance.version == client_version )
        {
            TanksMP.UIMain.GetInstance().hasVersionChecked = true;
            TanksMP.UIMain.GetInstance().versionText.text = "Ver. " + dmAccountDataManager.instance.version;
            TanksMP.UIMain.GetInstance().ChangeWindow(Windows.Login);
        }
        else
        {
            dmMessageBoxManager.instance.AddMessage("업데이트가 필요합니다.", dmAccountDataManager.instance.VersionNotMatchedSoDownloadNewApp );            
        }
    }

}
