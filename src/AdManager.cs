/*
 * Keeps the ad settings (version, time between interstitials, per-network percentages and ad unit
 * codes) in PlayerPrefs, loads them back in Start, and turns the ad objects on when activar_publi
 * is called. Each set_ method writes to PlayerPrefs and to its field in the same call, so the next
 * init reads the same values. activar_publi copies Admob_Banner and Admob_Interstitial into agent
 * before activating Admob, so the codes must be set before it runs. AdmobAdAgent events set and
 * clear admob_is_ready and start reloads. mostrar_interstitial uses that flag, startapp_is_ready
 * and a stored timestamp to choose a network.
 */
using UnityEngine;

public class AdManager : Singletone<AdManager> {
    /// <summary>
    /// PlayerPrefs keys for the settings that survive between runs; init reads every one of them
    /// and each set_ method writes one.
    /// </summary>
    const string KEY_Version                    = "K_version"; 
    const string KEY_Tiempo_Interstitial        = "K_tiempo_interstitial"; 
    const string KEY_POR_ADMOB_BANNER           = "K_por_admob_banner";
    const string KEY_POR_ADMOB_INTERSTITIAL     = "K_por_admob_interstitial";
    const string KEY_POR_STARTAPP_BANNER        = "K_por_startapp_banner";
    const string KEY_POR_STARTAPP_INTERSTITIAL  = "K_por_startapp_interstitial"; 
    const string KEY_POR_NEXTAPP_INTERSTITIAL   = "K_por_nextapp_interstitial"; 
    const string KEY_POR_UNITYADS_INTERSTITIAL  = "K_por_unityads_interstitial"; 
    
    const string KEY_ADMOB_BANNER = "K_admob_banner";
    const string KEY_ADMOB_INTERSTITIAL = "K_admob_interstitial";

    const string KEY_STARTAPP_DEVELOPER = "K_startapp_developer"; 
    const string KEY_STARTAPP_APP       = "K_startapp_app"; 
    
    [Header("Version PRO")]
    public bool PRO_VERSION = false;
    [Header("Version")]
    public int  VERSION = 1;
    [Header("Tiempo entre anuncios")]
    public int  interstitial_time = 20; //segundos entre interstitials

    [Header("Gameobjects de publicidad")]
    public GameObject   Admob;
    public AdmobAdAgent agent;

    public GameObject   StartApp;

    [Header("Porcentajes de banners:")] //el total debe ser igual a 100
    public int Porcentaje_Admob_Banner = 0;
    public int Porcentaje_StartApp_Banner = 0;

    [Header("Porcentajes de interstitials:")]
    public int Porcentaje_Admob_Interstitial = 0;
    public int Porcentaje_StartApp_Interstitial = 0;
    public int Porcentaje_NextApp_Interstitial = 0;
    public int Porcentaje_UnityAds_Interstitial = 0;

    [Header("Codigos Admob")]
    public string Admob_Banner;
    public string Admob_Interstitial;

    [Header("StartApp")]
    public string StartApp_DeveloperID;
    public string StartApp_ApplicationID;

    /// <summary>
    /// PlayerPrefs key holding the Time.time of the last interstitial attempt; init writes it again
    /// in every run, so a stamp from an earlier run never carries over.
    /// </summary>
    string key_tiempo = "K_tiempo";
    
    //control
    public bool admob_is_ready = false;
    public bool startapp_is_ready = false;

    void Awake () {
        // The manager survives scene loads, so the timestamp checks and its AdmobAdAgent
        // subscriptions continue across scenes.
        DontDestroyOnLoad(gameObject);
    }

	// Use this for initialization
	void Start () {
        init();
    }

    void init () {
        if(PRO_VERSION) {
            return;
        }

        // Stamping the clock at startup means the first interstitial waits a full interval; with
        // interstitial_time 20 and Start at time 0, nothing shows before Time.time reaches 20.
        PlayerPrefs.SetFloat(key_tiempo,Time.time);

        VERSION                         = PlayerPrefs.GetInt(KEY_Version,1);
        // Without a default this reads 0 when the key was never written, and with an interval of 0
        // every call passes the time check; VERSION is the only read here with a default other
        // than 0.
        interstitial_time               = PlayerPrefs.GetInt(KEY_Tiempo_Interstitial);
        Porcentaje_Admob_Banner         = PlayerPrefs.GetInt(KEY_POR_ADMOB_BANNER);
        Porcentaje_Admob_Interstitial   = PlayerPrefs.GetInt(KEY_POR_ADMOB_INTERSTITIAL);
        Porcentaje_StartApp_Banner      = PlayerPrefs.GetInt(KEY_POR_STARTAPP_BANNER);
        Porcentaje_StartApp_Interstitial= PlayerPrefs.GetInt(KEY_POR_STARTAPP_INTERSTITIAL);
        Porcentaje_NextApp_Interstitial = PlayerPrefs.GetInt(KEY_POR_NEXTAPP_INTERSTITIAL);
        Porcentaje_UnityAds_Interstitial= PlayerPrefs.GetInt(KEY_POR_UNITYADS_INTERSTITIAL);
        Admob_Banner                    = PlayerPrefs.GetString(KEY_ADMOB_BANNER);
        Admob_Interstitial              = PlayerPrefs.GetString(KEY_ADMOB_INTERSTITIAL);
        StartApp_DeveloperID            = PlayerPrefs.GetString(KEY_STARTAPP_DEVELOPER);
        StartApp_ApplicationID          = PlayerPrefs.GetString(KEY_STARTAPP_APP);
    }

//asignaciones
    public void set_version(int v) {
        PlayerPrefs.SetInt(KEY_Version,v);
        Singletone<AssetLoader>.instance.mensajes("Asignando version de publicidad: " + v,false);
        VERSION = v;
    }
    public void set_tiempo_interstitial(string t) {
        // Convert.ToInt32 runs before SetInt, so a non-numeric string throws before PlayerPrefs or
        // the field change, while a null string converts to 0.
        PlayerPrefs.SetInt(KEY_Tiempo_Interstitial,System.Convert.ToInt32(t));
        Singletone<AssetLoader>.instance.mensajes("Asignando tiempo entre interstitials: " + t,false);
        interstitial_time = System.Convert.ToInt32(t);
    }
    public void set_por_admob_banner(string s) {
        PlayerPrefs.SetInt(KEY_POR_ADMOB_BANNER,System.Convert.ToInt32(s));
        Singletone<AssetLoader>.instance.mensajes("Asignando porcentaje del banner de Admob: " + s,false);
        Porcentaje_Admob_Banner = System.Convert.ToInt32(s);
    }
    public void set_por_startapp_banner(string s) {
        PlayerPrefs.SetInt(KEY_POR_STARTAPP_BANNER,System.Convert.ToInt32(s));
        Singletone<AssetLoader>.instance.mensajes("Asignando porcentaje del banner de StartApp: " + s,false);
        Porcentaje_StartApp_Banner = System.Convert.ToInt32(s);
    }
    public void set_por_admob_interstitial(string s) {
        PlayerPrefs.SetInt(KEY_POR_ADMOB_INTERSTITIAL,System.Convert.ToInt32(s));
        Singletone<AssetLoader>.instance.mensajes("Asignando porcentaje del interstitial de Admob: " + s,false);
        Porcentaje_Admob_Interstitial = System.Convert.ToInt32(s);
    }
    public void set_por_startapp_interstitial(string s) {
        PlayerPrefs.SetInt(KEY_POR_STARTAPP_INTERSTITIAL,System.Convert.ToInt32(s));
        Singletone<AssetLoader>.instance.mensajes("Asignando porcentaje del interstitial de StartApp: " + s,false);
        Porcentaje_StartApp_Interstitial = System.Convert.ToInt32(s);
    }
    public void set_por_nextapp_interstitial(string s) {
        PlayerPrefs.SetInt(KEY_POR_NEXTAPP_INTERSTITIAL,System.Convert.ToInt32(s));
        Singletone<AssetLoader>.instance.mensajes("Asignando porcentaje del interstitial de NextApp: " + s,false);
        Porcentaje_NextApp_Interstitial = System.Convert.ToInt32(s);
    }
    public void set_por_unityads_interstitial(string s) {
        PlayerPrefs.SetInt(KEY_POR_UNITYADS_INTERSTITIAL,System.Convert.ToInt32(s));
        Singletone<AssetLoader>.instance.mensajes("Asignando porcentaje del interstitial de Unity Ads: " + s,false);
        Porcentaje_UnityAds_Interstitial = System.Convert.ToInt32(s);
    }
    public void set_admob_banner(string s) {
        PlayerPrefs.SetString(KEY_ADMOB_BANNER,s);
        // Code setters log through print only when Debug_messages is on, while the numeric setters
        // above always go through mensajes.
        if(Singletone<AssetLoader>.instance.Debug_messages) print ("Asignando codigo del banner de Admob: " + s);
        Admob_Banner = s;
    }
    public void set_admob_interstitial(string s) {
        PlayerPrefs.SetString(KEY_ADMOB_INTERSTITIAL,s);
        if(Singletone<AssetLoader>.instance.Debug_messages) print ("Asignando codigo del interstitial de Admob: " + s);
        Admob_Interstitial = s;
    }
    public void set_startapp_developer(string s) {
        PlayerPrefs.SetString(KEY_STARTAPP_DEVELOPER,s);
        if(Singletone<AssetLoader>.instance.Debug_messages) print ("Asignando codigo de developer de StartApp: " + s);
        StartApp_DeveloperID = s;
    }
    public void set_startapp_applicationID(string s) {
        PlayerPrefs.SetString(KEY_STARTAPP_APP,s);
        if(Singletone<AssetLoader>.instance.Debug_messages) print ("Asignando codigo de application ID de StartApp: " + s);
        StartApp_ApplicationID = s;
    }

    /// <summary>
    /// Call this after the Admob codes are set, because configure_admob copies them into agent at
    /// this point.
    /// </summary>
    public void activar_publi() {
        if(PRO_VERSION) {
            return;
        }
        
        configure_admob();
        configure_startapp();
    }

    void configure_admob ()
    {
        asignar_codigos_admob();
        // Only an exact 100 turns on automatic banner loading; any other value, such as 60, leaves
        // it off.
        if(Porcentaje_Admob_Banner == 100)
            agent.autoLoadBannerAd = true;
        else
            agent.autoLoadBannerAd = false;

        // The object is activated only after agent has its unit IDs and banner flag, so it starts
        // with them already in place.
        Admob.SetActive(true);
        // Invoke finds the method by its name string, so renaming precargar_ad stops the preload
        // without any compile error.
        Invoke("precargar_ad",2);
    }
    
    void configure_startapp ()
    {    
        StartApp.SetActive(true);
    }
    void configure_nextapp () {

    }
    void configure_unityads () {

    }

    void asignar_codigos_admob () {
        agent.bannerAdUnitIdAndroid         = Admob_Banner;
        agent.interstitialAdUnitIdAndroid   = Admob_Interstitial;
    }

    public void mostrar_interstitial () {
        if(PRO_VERSION) {
            return;
        }

        // Example: with interstitial_time 20 and a stored stamp of 100, a call at 115 gives 15 and
        // returns, while a call at 121 goes on.
        if(Time.time - PlayerPrefs.GetFloat(key_tiempo,0) < interstitial_time) {
            return;
        }
        
        // The stamp is written before a network is chosen, so a call that ends up showing nothing
        // still restarts the wait.
        PlayerPrefs.SetFloat(key_tiempo,Time.time); //tiempo es por segundos absolutos de cuando termino el anterior anuncio

        
        // Admob wins when ready and its percentage is at least StartApp's, so a 50/50 tie goes to
        // Admob; with 30/70, StartApp shows if ready and Admob is the fallback. The NextApp and
        // UnityAds percentages are never read here.
        if(admob_is_ready && Porcentaje_Admob_Interstitial >= Porcentaje_StartApp_Interstitial)
        {
            AdmobAd.Instance().ShowInterstitialAd();
        }
        else if(startapp_is_ready) {
            Singletone<StartAppManager>.instance.mostrarAD();
        }
        else if(admob_is_ready){
            AdmobAd.Instance().ShowInterstitialAd();
        }
    }
    
    void precargar_ad () {
        AdmobAd.Instance().LoadInterstitialAd(true);
    }

    public void delete_GO_ads () {
        Destroy(Admob);
        Destroy(StartApp);
    }

    /// <summary>
    /// Because the AdmobAdAgent events are static, subscribing here and removing the same handlers
    /// in OnDisable keeps a disabled manager from being called.
    /// </summary>
    void OnEnable() {
        AdmobAdAgent.OnReceiveAd += OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;
        
        AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
        AdmobAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;
    }

    void OnDisable() {
        AdmobAdAgent.OnReceiveAd -= OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;
        
        AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
        AdmobAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;
    }

    void OnReceiveAd() {
        Singletone<AssetLoader>.instance.mensajes(this.GetType().ToString() + " - OnReceiveAd() Fired.",false);
    }
    void OnFailedToReceiveAd(string err) {
        Singletone<AssetLoader>.instance.mensajes(this.GetType().ToString() + " - OnFailedToReceiveAd() Fired. Error: " + err,false);
    }

    void OnReceiveAdInterstitial() {
        Singletone<AssetLoader>.instance.mensajes(this.GetType().ToString() + " - OnReceiveAdInterstitial() Fired.",false);
        admob_is_ready = true;
    }
    void OnFailedToReceiveAdInterstitial(string err) {
        Singletone<AssetLoader>.instance.mensajes(this.GetType().ToString() + " - OnFailedToReceiveAdInterstitial() Fired. Error: " + err,false);
        // A failed interstitial is reloaded at once, without the two-second delay used elsewhere,
        // so repeated failures retry one after another.
        precargar_ad();
    }
    void OnPresentScreenInterstitial() {
        Singletone<AssetLoader>.instance.mensajes(this.GetType().ToString() + " - OnPresentScreenInterstitial() Fired.",false);
        // Clearing the flag when the ad is shown stops mostar calls from reusing a spent ad until
        // OnReceiveAdInterstitial fires again after the delayed reload.
        admob_is_ready = false;
        Invoke("precargar_ad",2);
    }
    void OnDismissScreenInterstitial() {
        Singletone<AssetLoader>.instance.mensajes(this.GetType().ToString() + " - OnDismissScreenInterstitial() Fired.",false);
    }
    void OnLeaveApplicationInterstitial() {
        Singletone<AssetLoader>.instance.mensajes(this.GetType().ToString() + " - OnLeaveApplicationInterstitial() Fired.",false);
    }
}
