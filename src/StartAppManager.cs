using UnityEngine;

/// <summary>
/// Component of AdManager's StartApp object. When the object becomes active it starts StartApp with
/// AdManager's ids and loads an ad; AdManager.startapp_is_ready says whether one is loaded.
/// </summary>
public class StartAppManager : Singletone<StartAppManager> {

    void OnEnable () {
        AdManager ads = Singletone<AdManager>.instance;
        StartAppSdk.Init(ads.StartApp_DeveloperID,ads.StartApp_ApplicationID);
        cargarAD();
    }

    public void mostrarAD () {
        StartAppSdk.ShowAd();
        cargarAD();
    }

    void cargarAD () {
        Singletone<AdManager>.instance.startapp_is_ready = StartAppSdk.LoadAd();
    }
}
