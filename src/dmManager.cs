/*
 * Collects references to the scene's manager components once at startup and exposes them through a
 * static instance.
 */
using TanksMP;
using UnityEngine;

public class dmManager : MonoBehaviour
{
	public static dmManager instance;

    [HideInInspector]
    public AudioManager audioMgr;
    [HideInInspector]
    public GameDataManager gameDataMgr;
    [HideInInspector]
    public HttpMgr httpMgr;
    [HideInInspector]
    public dmAccountDataManager accountDataMgr;
    [HideInInspector]
    public dmBillingManager billingMgr;
    [HideInInspector]
    public dmMessageBoxManager messageBoxMgr;
    [HideInInspector]
    public dmPeriodItemManager periodItemMgr;
    
    // Use this for initialization
    void Start ()
    {
        Init();
    
        // instance is assigned only after Init has run, so any code that sees it non-null also
        // sees the fields filled. A field stays null if no active object of that type exists when
        // Start runs.
        instance = this;
    }

    void Init()
    {
	    audioMgr = FindObjectOfType<AudioManager>();
        gameDataMgr = FindObjectOfType<GameDataManager>();
        httpMgr = FindObjectOfType<HttpMgr>();
        accountDataMgr = FindObjectOfType<dmAccountDataManager>();
        billingMgr = FindObjectOfType<dmBillingManager>();
        messageBoxMgr = FindObjectOfType<dmMessageBoxManager>();
        periodItemMgr = FindObjectOfType<dmPeriodItemManager>();
        
    }
}
