/*
 * Sends the stored id and password and, on success, fills dmAccountDataManager from the reply and
 * refreshes the main screen, shop and chat connection. Result 1 only logs, and result 2 opens
 * nickname entry for sign-up.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using TanksMP;

public class Http_Login : HttpBase
{
    // Use this for initialization
    void Awake()
    {
        m_httpWWW = new HttpWWW_json( HttpMgr.instance.ip + "login?packet=" );
    }

    protected override WWW GetWWW()
    {
        // login_order is not sent here; it is taken from the success reply, and the other requests
        // send it back.
        HttpWWW_json http = (HttpWWW_json)m_httpWWW;
        http.ClearData();
        http.SetData( "user_id", dmAccountDataManager.instance.id );
        http.SetData( "user_pw", dmAccountDataManager.instance.pw );

        return http.GetWWW();
    }

    protected override void ReceiveData( Dictionary<string, object> _data )
    {
        // A missing or null result becomes 0 and takes the success path; values other than 0, 1
        // and 2 match no branch and do nothing.
        int result = HttpMgr.GetConvertInt( _data, "result" );

        // result : 0  : 성공
        //          1  : 비밀번호가 다르다.
        //          2  : 회원가입 위해 닉네임 입력 받기

        if ( result == 0 )
        {
            TanksMP.UIMain.GetInstance().ChangeWindow(Windows.Main);
            dmAccountDataManager.instance.loginOrder = HttpMgr.GetConvertInt( _data, "login_order" );

            dmAccountDataManager.instance.cash = HttpMgr.GetConvertInt( _data, "cash" );
            dmAccountDataManager.instance.coin = HttpMgr.GetConvertInt( _data, "coin" );
            // 경험치
            dmAccountDataManager.instance.exp = HttpMgr.GetConvertInt( _data, "totalexp" );
            // nickname is stored before nickNameText and SetTitleNickName below use it.
            dmAccountDataManager.instance.nickname = HttpMgr.GetConvertString( _data, "nickname" );
            string curr_selected_json = HttpMgr.GetConvertString(_data, "curr_selected");
            dmAccountDataManager.instance.LoadCurrSelectedFromJson(curr_selected_json);


            dmAccountDataManager.instance.totalrecord = HttpMgr.GetConvertInt( _data, "totalrecord" );
            dmAccountDataManager.instance.totalkill = HttpMgr.GetConvertInt( _data, "totalkill" );
            dmAccountDataManager.instance.totaldeath = HttpMgr.GetConvertInt( _data, "totaldeath" );
            dmAccountDataManager.instance.totalassi = HttpMgr.GetConvertInt( _data, "totalassi" );

            
            TanksMP.UIMain.GetInstance().nickNameText.text = dmAccountDataManager.instance.nickname;
            TanksMP.UIMain.GetInstance().characterManager.UpdateCharacter(-1, -1, false);

            // shopJson is stored first so it is already in place when RedrawShopWithAccountData is
            // called.
            dmAccountDataManager.instance.shopJson = HttpMgr.GetConvertString(_data, "shop");
            dmShopScript.instance.RedrawShopWithAccountData();

            TanksMP.UIMain.GetInstance().SetTitleNickName();

            // exp was set above from totalexp, so the level shown comes from this reply.
            TanksMP.UIMain.GetInstance().LevelText.text = "Lv. " + dmAccountDataManager.instance.GetOnlyLevelWithExp().ToString();

            dmPhotonChat.instance.ConnectToPhotonChat();

            Debug.Log( "ID: " + dmAccountDataManager.instance.id
                + "  |  nick: " + dmAccountDataManager.instance.nickname );

            return;
        }
        else if ( result == 1 )
        {
            Debug.Log( this.GetType() + " - 비밀번호가 다르다" );

            return;
        }
        else if ( result == 2)
        {
            Debug.Log(this.GetType() + " - 회원가입 위해 닉네임 입력 받기");
            TanksMP.UIMain.GetInstance().ShowNicknameSetting();

            return;
        }

    }
}
