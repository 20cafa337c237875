/*
 * Asks the server whether the nickname stored in dmAccountDataManager is taken, then either
 * applies it through UIMain or shows a duplicate message.
 */
using UnityEngine;
using System.Collections.Generic;
using TanksMP;

public class Http_NicknameCheck : HttpBase 
{
    // Use this for initialization
    void Awake()
    {
        m_httpWWW = new HttpWWW_json( HttpMgr.instance.ip + "nameduplication?packet=" );
    }

    protected override WWW GetWWW()
    {
        HttpWWW_json http = (HttpWWW_json)m_httpWWW;
        http.ClearData();
        // Only the nickname is sent, so it must be stored in dmAccountDataManager before the
        // request starts.
        http.SetData( "nickname", dmAccountDataManager.instance.nickname );

        return http.GetWWW();
    }

    protected override void ReceiveData( Dictionary<string, object> _data )
    {
        // result : 0 사용가능
        //          1 이미 닉네임 존재함.
        int result = HttpMgr.GetConvertInt( _data, "result" );

        // A missing result becomes 0 and counts as available; other values do nothing.
        if (result == 0)
        {
            TanksMP.UIMain.GetInstance().SetNickName(dmAccountDataManager.instance.nickname);
        }
        else if (result == 1)
        {
            dmMessageBoxManager.instance.AddMessage( "이미 닉네임이 존재합니다." );
        }
    }
}
