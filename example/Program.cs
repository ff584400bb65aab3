// The start: does the engine's part and no more. It builds the scene in code, wiring the public fields
// as the Inspector would, then runs frames on the stand-in's loop.
using System;
using UnityEngine;

// With Debug_messages on, AssetLoader.mensajes prints each message it is given.
Nuevo<AssetLoader>().Debug_messages = true;

AdManager ads = Nuevo<AdManager>();
ads.Admob = new GameObject();
// The object is made inactive before the agent is added, so AddComponent runs no Awake or
// OnEnable, and the banner answer waits until the object is activated.
ads.Admob.SetActive(false);
ads.agent = ads.Admob.AddComponent<AdmobAdAgent>();
ads.StartApp = new GameObject();
// Inactive for the same reason: StartAppManager's OnEnable starts StartApp with AdManager's ids
// and loads an ad, so that waits for activation.
ads.StartApp.SetActive(false);
ads.StartApp.AddComponent<StartAppManager>();

GoSheets sheets = Nuevo<GoSheets>();
GetStats stats = Nuevo<GetStats>();
stats.sheets = sheets;
stats.name = Nuevo<GUIText>();
stats.stat1 = Nuevo<GUIText>();
stats.stat2 = Nuevo<GUIText>();
stats.stat3 = Nuevo<GUIText>();
GetTexture texture = Nuevo<GetTexture>();
texture.sheets = sheets;
texture.nettex = Nuevo<GUITexture>();
VersionCheck version = Nuevo<VersionCheck>();
version.sheets = sheets;
version.version = "1.0";
version.status = Nuevo<GUIText>();

// One frame (0.25 s), in which each active behaviour's Start runs, so the printed values are those
// in place after Start.
Loop.Run(Loop.deltaTime);
Console.WriteLine("Interval: " + ads.interstitial_time + " s; Admob: banner " + ads.Porcentaje_Admob_Banner + "%, interstitial " + ads.Porcentaje_Admob_Interstitial
    + "%; StartApp: banner " + ads.Porcentaje_StartApp_Banner + "%, interstitial " + ads.Porcentaje_StartApp_Interstitial + "%");
// Four more frames give the sheet reads time to call back before the labels are printed.
Loop.Run(1);
Console.WriteLine(stats.name.text + " | " + stats.stat1.text + " | " + stats.stat2.text + " | " + stats.stat3.text);
Console.WriteLine("Texture: " + texture.nettex.texture?.width + "x" + texture.nettex.texture?.height);
Console.WriteLine("Version: " + version.status.text);

ads.set_tiempo_interstitial("1");
ads.set_por_admob_banner("100");
ads.set_por_startapp_banner("0");
ads.set_por_admob_interstitial("60");
ads.set_por_startapp_interstitial("40");
ads.set_admob_banner("example-banner-unit");
ads.set_admob_interstitial("example-interstitial-unit");
ads.set_startapp_developer("example-developer");
ads.set_startapp_applicationID("example-application");
ads.activar_publi();
Loop.Run(2.5f);
ads.mostrar_interstitial();
Loop.Run(Loop.deltaTime);
// One frame after the previous show, inside the 1 s interval; the next call comes a second later,
// past it.
ads.mostrar_interstitial();
Loop.Run(1);
ads.mostrar_interstitial();
Loop.Run(Loop.deltaTime);

static T Nuevo<T> () where T : Component, new() {
    return new GameObject().AddComponent<T>();
}
