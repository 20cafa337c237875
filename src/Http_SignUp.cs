/*
 * Sends the account's id, password and nickname as JSON to the signup path and reads an integer
 * result. On 0 it stores login_order and refreshes the title and shop. On any other value it shows
 * a nickname-taken message and reopens nickname setting.
 */
using UnityEngine;
using System.Collections.Generic;
using TanksMP;

public class Http_SignUp : HttpBase
{
    void Awake()
    {
        // The request object is built once and reused for every attempt.
        m_httpWWW = new HttpWWW_json( HttpMgr.instance.ip + "signup?packet=" );
    }

    protected override WWW GetWWW()
    {
        HttpWWW_json http = (HttpWWW_json)m_httpWWW;
        // Fields from a previous attempt are cleared before this one is filled.
        http.ClearData();
        http.SetData( "user_id", dmAccountDataManager.instance.id );
        http.SetData( "user_pw", dmAccountDataManager.instance.pw );
        http.SetData( "nickname", dmAccountDataManager.instance.nickname );

        return http.GetWWW();
    }

    protected override void ReceiveData( Dictionary<string, object> _data )
    {
        // result : 0 가입 완료 (login_order 를 받는다. 창은 UIMain.SetNickName 이 바꾼다.)
        //          그 외 가입 거절
        int result = HttpMgr.GetConvertInt( _data, "result" );

        if ( result == 0 )
        {
            dmAccountDataManager.instance.loginOrder = HttpMgr.GetConvertInt( _data, "login_order" );
            UIMain.GetInstance().SetTitleNickName();
            dmShopScript.instance.RedrawShopWithAccountData();
        }
        else
        {
            dmMessageBoxManager.instance.AddMessage( "이미 닉네임이 존재합니다." );
            UIMain.GetInstance().ShowNicknameSetting();
        }
    }
}
