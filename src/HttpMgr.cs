using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System;

using SimpleJSON;
using System.Numerics;

using CodeStage.AntiCheat.ObscuredTypes;

using Doozy.Engine.Progress;
using Doozy.Engine.UI;


public class HttpMgr : MonoBehaviour
{
    /// <summary>
    /// Prefix joined to every endpoint path by plain string concatenation with no separator added,
    /// so it must end in whatever the paths expect.
    /// </summary>
    public string ip;

    public static HttpMgr instance;

    [HideInInspector] public Http_LoadVersion loadVersion;
    [HideInInspector] public Http_Login login;
    [HideInInspector] public Http_SignUp signUp;
    [HideInInspector] public Http_NicknameCheck nicknameCheck;

    [HideInInspector] public Http_LoadShopState loadShopState;
    [HideInInspector] public Http_SaveShopState saveShopState;

    [HideInInspector] public Http_LoadGameData loadGameData;
    [HideInInspector] public Http_SaveGameData saveGameData;

    [HideInInspector] public Http_LoadCurrSel loadCurrSel;
    [HideInInspector] public Http_SaveCurrSel saveCurrSel;

    [HideInInspector] public Http_LoadCoinCash loadCoinCash;
    [HideInInspector] public Http_SaveCoinCash saveCoinCash;

    [HideInInspector] public Http_ConCheck conCheck;
    [HideInInspector] public Http_Logout logout;


    protected Queue<HttpBase> m_HttpList = new Queue<HttpBase>();

    //===========================================================================================
    // MonoBehaviour Method

    void Awake ()
    {
        // A later HttpMgr leaves instance untouched and adds no request components, so its own
        // request fields stay null; other code should go through HttpMgr.instance.
        if (instance != null)
            return;

        // Set before any AddComponent call, because Unity runs Awake at once for a component added
        // to an active GameObject, and each request component's Awake reads HttpMgr.instance.ip.
        instance = this;

        loadVersion = gameObject.AddComponent<Http_LoadVersion>();
        login = gameObject.AddComponent<Http_Login>();
        signUp = gameObject.AddComponent<Http_SignUp>();
        nicknameCheck = gameObject.AddComponent<Http_NicknameCheck>();

        loadShopState = gameObject.AddComponent<Http_LoadShopState>();
        saveShopState = gameObject.AddComponent<Http_SaveShopState>();

        loadGameData = gameObject.AddComponent<Http_LoadGameData>();
        saveGameData = gameObject.AddComponent<Http_SaveGameData>();

        loadCurrSel = gameObject.AddComponent<Http_LoadCurrSel>();
        saveCurrSel = gameObject.AddComponent<Http_SaveCurrSel>();

        loadCoinCash = gameObject.AddComponent<Http_LoadCoinCash>();
        saveCoinCash = gameObject.AddComponent<Http_SaveCoinCash>();

        conCheck = gameObject.AddComponent<Http_ConCheck>();
        logout = gameObject.AddComponent<Http_Logout>();
    }


    //===========================================================================================
    public static double GetConvertDouble( Dictionary<string, object> _data, string strKey )
    {
        // In all four helpers a missing key or a null value is logged and mapped to a default (0,
        // false or empty), so a caller cannot tell an absent field from a real zero.
        if( !_data.ContainsKey( strKey ) )
        {
            Debug.LogError( "HttpMgr::GetConvertDouble()[no find key] : " + strKey );
            return 0;
        }

        if( null == _data[strKey] )
        {
            Debug.LogError( "HttpMgr::GetConvertDouble()[null == _data[strKey]] : " + strKey );
            return 0;
        }

        // The value is formatted with ToString and reparsed in the current culture, so any boxed
        // number works: a boxed long 12 gives "12" and then 12.0, while non-numeric text throws
        // FormatException.
        return double.Parse( _data[strKey].ToString() );
    }


    public static int GetConvertInt( Dictionary<string, object> _data, string strKey )
    {
        if( !_data.ContainsKey( strKey ) )
        {
            Debug.LogError( "HttpMgr::GetConvertInt()[no find key] : " + strKey );
            return 0;
        }

        if( null == _data[strKey] )
        {
            Debug.LogError( "HttpMgr::GetConvertInt()[null == _data[strKey]] : " + strKey );
            return 0;
        }

        // Only whole-number text in Int32 range parses: 12 gives 12, but "12.5" throws
        // FormatException and 3000000000 throws OverflowException.
        return int.Parse( _data[strKey].ToString() );
    }

    public static bool GetConvertBool( Dictionary<string, object> _data, string strKey )
    {
        if( !_data.ContainsKey( strKey ) )
        {
            Debug.LogError( "HttpMgr::GetConvertBool()[no find key] : " + strKey );
            return false;
        }

        if( null == _data[strKey] )
        {
            Debug.LogError( "HttpMgr::GetConvertBool()[null == _data[strKey]] : " + strKey );
            return false;
        }

        // Accepts only "true" or "false" ignoring case, so a boxed bool round-trips through "True"
        // while a numeric 1 throws FormatException.
        return bool.Parse( _data[strKey].ToString() );
    }

    public static string GetConvertString( Dictionary<string, object> _data, string strKey )
    {
        if( !_data.ContainsKey( strKey ) )
        {
            Debug.LogError( "HttpMgr::GetConvertString()[no find key] : " + strKey );
            return string.Empty;
        }

        if ( null == _data[strKey] )
        {
            Debug.LogError( "HttpMgr::GetConvertString()[null == _data[strKey]] : " + strKey );
            return string.Empty;
        }

        return _data[strKey].ToString();
    }
}

/// <summary>
/// Request builder base: keeps the endpoint URL; GetWWW sends it with the collected data and
/// GetRowWWW requests m_url unchanged.
/// </summary>
public abstract class HttpWWW
{
    protected string m_url = string.Empty;

    public HttpWWW( string _url )
    {
        m_url = _url;
    }

    public void SetUrl( string _url )
    {
        m_url = _url;
    }

    public abstract void SetForm(WWWForm _form);
    public abstract void SetJson(JSONObject js);
    public abstract void SetNull(string packet);
    public abstract void ClearData();
    public abstract void SetData( string _key, string _data );
    public abstract void SetData( string _key, object _data );
    public abstract WWW GetWWW();
    public abstract WWW GetRowWWW();
}

/// <summary>
/// GetWWW reads m_form, so SetForm, SetJson or SetNull must run first; SetData and ClearData do
/// nothing here.
/// </summary>
public class HttpWWW_form : HttpWWW
{
    WWWForm m_form;
    AES256Cipher aes;

    public HttpWWW_form( string _url ) : base( _url ) { }

    public override void SetForm( WWWForm _form )
    {
        m_form = _form;
    }

    public override void SetJson( JSONObject obj )
    {
        string fParam = obj.ToString();
        Debug.Log("Call JSON : " + obj.ToString());
        Debug.Log( string.Format( "{0}{1}", m_url, obj.ToString() ) );

        // The whole JSON text becomes the value of the single form field "packet", replacing any
        // earlier form.
        WWWForm api_form = new WWWForm();
        api_form.AddField("packet", fParam);
        SetForm(api_form);
    }

    public override void SetNull(string packet)
    {
        Debug.Log("Call JSON : " + packet);
        Debug.Log( string.Format( "{0}{1}", m_url, packet ) );

        WWWForm api_form = new WWWForm();
        api_form.AddField("packet", packet);
        SetForm(api_form);
    }

    public override WWW GetRowWWW()
    {
        return new WWW( m_url );
    }

    /// <summary>
    /// Passing a WWWForm makes Unity send a POST with the form body, which the log line decodes as
    /// UTF-8.
    /// </summary>
    public override WWW GetWWW()
    {
        Debug.Log( m_url + Encoding.UTF8.GetString( m_form.data ) );
        return new WWW( m_url, m_form );
    }

    public override void ClearData() { }
    public override void SetData( string _key, string _data ) { }
    public override void SetData( string _key, object _data ) { }

    /// <summary>
    /// Both strings become bytes through ASCII; TripleDES takes only an 8-byte IV and a 16- or
    /// 24-byte key, so the setters throw if they change length.
    /// </summary>
    private static string m_szIv = "IV_PLACE";
    private static string m_key = @"PLACEHOLDER_KEY_24_BYTES";

    /// <summary>
    /// Encrypts the UTF-8 bytes with TripleDES in CBC mode and the default padding and returns
    /// Base64; Decrypt undoes it only with the same key, IV and mode.
    /// </summary>
    public static string Encrypt( string input )
    {
        TripleDES codec = TripleDES.Create();

        codec.IV = System.Text.Encoding.ASCII.GetBytes( m_szIv );
        codec.Key = System.Text.Encoding.ASCII.GetBytes( m_key );
        codec.Mode = CipherMode.CBC;

        ICryptoTransform ictE = codec.CreateEncryptor();
        byte[] msg_in = System.Text.Encoding.UTF8.GetBytes( input );
        // One call pads and encrypts everything, so the output is rounded up to the next multiple
        // of 8 bytes: 5 input bytes give 8, and 8 give 16.
        byte[] msg_out = ictE.TransformFinalBlock( msg_in, 0, msg_in.Length);

        return System.Convert.ToBase64String( msg_out, 0, msg_out.Length );
    }

    /// <summary>
    ///  Use TripleDES DeCryptor Algorithm for Cipher the Message.
    /// </summary>
    /// <param name="input">Cipher Text</param>
    /// <returns>plain text</returns>
    public static string Decrypt( string input )
    {
        TripleDES codec = TripleDES.Create();

        codec.IV = System.Text.Encoding.ASCII.GetBytes( m_szIv );
        codec.Key = System.Text.Encoding.ASCII.GetBytes( m_key );
        codec.Mode = CipherMode.CBC; 

        ICryptoTransform ictD = codec.CreateDecryptor();
        byte[] msg_in = System.Convert.FromBase64String( input );
        // Bad Base64 throws FormatException above; a wrong key or damaged text throws
        // CryptographicException when the padding is checked.
        byte[] msg_out = ictD.TransformFinalBlock( msg_in, 0, msg_in.Length );

        return System.Text.Encoding.UTF8.GetString( msg_out );
    }
}

/// <summary>
/// AES in CBC mode with PKCS7 padding over UTF-8 text and Base64 output; the one-argument overloads
/// use m_key.
/// </summary>
class AES256Cipher
{
    public string m_key = "abcdefghijklmnopqrstuvwxyz123456";

    public AES256Cipher()
    {
    }

    public string AES_encrypt(string input)
    {
        return AES_encrypt( input , m_key );
    }

    public string AES_encrypt(String Input, string key )
    {
        RijndaelManaged aes = new RijndaelManaged();
        aes.KeySize = 256;
        aes.BlockSize = 128;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        // The Key setter accepts 16, 24 or 32 bytes and resets KeySize to match, so the UTF-8 key
        // needs exactly 32 bytes to stay AES-256; other lengths throw.
        aes.Key = Encoding.UTF8.GetBytes(key);
        aes.IV = new byte[16];

        var encrypt = aes.CreateEncryptor(aes.Key, aes.IV);
        byte[] encrypted;

        using (var ms = new MemoryStream() )
        {
            // The inner using must end before ms.ToArray, because disposing the CryptoStream
            // writes the final padded block into ms.
            using(var cse = new CryptoStream(ms, encrypt, CryptoStreamMode.Write))
            {
                byte[] inputBytes = Encoding.UTF8.GetBytes(Input);
                cse.Write(inputBytes, 0, inputBytes.Length);
             } 
            encrypted = ms.ToArray();
         }
        return System.Convert.ToBase64String(encrypted);
    }

    public string AES_decrypt(string input)
    {
        return AES_decrypt( input , m_key );
    }

    public string AES_decrypt(String Input, string key )
    {
        RijndaelManaged aes = new RijndaelManaged();
        aes.KeySize = 256;
        aes.BlockSize = 128;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.Key = Encoding.UTF8.GetBytes(key);
        aes.IV = new byte[16];

        var decrypt = aes.CreateDecryptor();
        byte[] decrypted = null;

        using (var ms = new MemoryStream())
        {
            using (var cse = new CryptoStream(ms, decrypt, CryptoStreamMode.Write))
            {
                byte[] cipherBytes = Convert.FromBase64String(Input);
                cse.Write(cipherBytes, 0, cipherBytes.Length);
            }
            decrypted = ms.ToArray();
        }

        return Encoding.UTF8.GetString(decrypted);
    }
}

/// <summary>
/// SetData collects pairs in m_dataList and GetWWW sends them as a GET query; SetForm only logs an
/// error, so form-based calls do not change what is sent.
/// </summary>
public class HttpWWW_json : HttpWWW
{
    protected Dictionary<string, object> m_dataList = new Dictionary<string, object>();

    public HttpWWW_json( string _url ) : base( _url ){ }

    public override void SetJson(JSONObject js)
    {
    }

    public override void SetNull(string packet)
    {
        Debug.Log("Call JSON : " + packet);
        Debug.Log( string.Format( "{0}{1}", m_url, packet ) );

        WWWForm api_form = new WWWForm();
        api_form.AddField("packet", packet);
        SetForm(api_form);
    }


    #region Get/Set

    public Dictionary<string, object> getDataList { get { return m_dataList; } }

    #endregion

    public override void ClearData()
    {
        m_dataList.Clear();
    }

    /// <summary>
    /// A null value is logged and skipped, so the key is left out of the JSON rather than sent as
    /// null.
    /// </summary>
    public override void SetData( string _key, string _data )
    {
        if ( null == _data )
        {
            Debug.LogError( "SetData[null == _Data] key : " + _key );
            return;
        }

        if( 0 >= _data.Length )
        {
            _data = string.Empty;
        }

        // Dictionary.Add throws ArgumentException on a repeated key, so ClearData must run before
        // pairs are set again, which every request component does first.
        m_dataList.Add( _key, _data );
    }

    public override void SetData( string _key, object _data )
    {
        if( null == _data )
        {
            Debug.LogError( "SetData[null == _Data] key : " + _key );
            return;
        }

        m_dataList.Add( _key, _data );
    }

    public override WWW GetRowWWW()
    {
        return new WWW( m_url );
    }

    public override WWW GetWWW()
    {
        // Example: user_id and login_order pairs become one JSON object, EscapeURL percent-encodes
        // its quotes, braces and commas, and the result is appended to an endpoint ending in
        // "?packet=", so the JSON arrives as that one parameter.
        string json = GameDataEditor.Json.Serialize( m_dataList );

        json = WWW.EscapeURL( json );
        string url = string.Format( "{0}{1}", m_url, json );

        return new WWW( url );
    }

    public override void SetForm( WWWForm _form )
    {
        Debug.LogError( "HttpWWW_json::SetForm()[ no code ]" );

        return;
    }

    /// <summary>
    /// Same TripleDES helpers as HttpWWW_form with their own fields; text crosses between the two
    /// classes only while both hold the same strings.
    /// </summary>
    private static string m_szIv = "IV_PLACE";
    private static string m_key = @"PLACEHOLDER_KEY_24_BYTES";

    public static string Encrypt( string input )
    {
        TripleDES codec = TripleDES.Create();

        codec.IV = System.Text.Encoding.ASCII.GetBytes( m_szIv );
        codec.Key = System.Text.Encoding.ASCII.GetBytes( m_key );
        codec.Mode = CipherMode.CBC;

        ICryptoTransform ictE = codec.CreateEncryptor();
        byte[] msg_in = System.Text.Encoding.UTF8.GetBytes( input );
        byte[] msg_out = ictE.TransformFinalBlock( msg_in, 0, msg_in.Length);

        return System.Convert.ToBase64String( msg_out, 0, msg_out.Length );
    }

    /// <summary>
    ///  Use TripleDES DeCryptor Algorithm for Cipher the Message.
    /// </summary>
    /// <param name="input">Cipher Text</param>
    /// <returns>plain text</returns>
    public static string Decrypt( string input )
    {
        TripleDES codec = TripleDES.Create();

        codec.IV = System.Text.Encoding.ASCII.GetBytes( m_szIv );
        codec.Key = System.Text.Encoding.ASCII.GetBytes( m_key );
        codec.Mode = CipherMode.CBC; 

        ICryptoTransform ictD = codec.CreateDecryptor();
        byte[] msg_in = Convert.FromBase64String( input );
        byte[] msg_out = ictD.TransformFinalBlock( msg_in, 0, msg_in.Length );

        return System.Text.Encoding.UTF8.GetString( msg_out );
    }
}
