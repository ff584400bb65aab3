using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene, with its own web folder and PlayerPrefs file.
public class Tests {
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own empty folder and no two
    /// tests share sheets or settings.
    /// </summary>
    readonly string carpeta = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter salida = new StringWriter();
    readonly AssetLoader loader;

    public Tests () {
        Loop.Reset();
        Environment.SetEnvironmentVariable("WWW_FOLDER", carpeta);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(carpeta, "prefs.txt"));
        Console.SetOut(salida);
        loader = Nuevo<AssetLoader>();
    }

    static T Nuevo<T> () where T : Component, new() {
        return new GameObject().AddComponent<T>();
    }

    void Archivo (string ruta, byte[] datos) {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(carpeta, ruta)));
        File.WriteAllBytes(Path.Combine(carpeta, ruta), datos);
    }

    /// <summary>
    /// WWW maps a URL to host plus path under the folder and drops the query, so this one file
    /// serves both the plain export URL and one ending in ?format=tsv.
    /// </summary>
    void Hoja (string id, string texto) {
        Archivo("docs.google.com/spreadsheets/u/0/d/" + id + "/export", System.Text.Encoding.UTF8.GetBytes(texto));
    }

    /// <summary>
    /// Ends with one frame, so AdManager's Start has already read the stored settings when the test
    /// gets it.
    /// </summary>
    static AdManager Ads () {
        AdManager ads = Nuevo<AdManager>();
        ads.Admob = new GameObject();
        ads.Admob.SetActive(false);
        ads.agent = ads.Admob.AddComponent<AdmobAdAgent>();
        ads.StartApp = new GameObject();
        ads.StartApp.SetActive(false);
        ads.StartApp.AddComponent<StartAppManager>();
        Loop.Run(Loop.deltaTime);
        return ads;
    }

    /// <summary>
    /// The captured output is cleared first, so the result holds only what this call printed, and
    /// "" means no ad was shown.
    /// </summary>
    string Mostrar (AdManager ads) {
        salida.GetStringBuilder().Clear();
        ads.mostrar_interstitial();
        return salida.ToString();
    }

    [Fact]
    public void GetStats_fills_the_labels () {
        Hoja("EXAMPLE_STATS_SHEET_ID", "name\tKnight\nATK\t12\nMGC\t5\nDEF\t9\n");
        GetStats stats = Nuevo<GetStats>();
        stats.sheets = Nuevo<GoSheets>();
        stats.name = Nuevo<GUIText>();
        stats.stat1 = Nuevo<GUIText>();
        stats.stat2 = Nuevo<GUIText>();
        stats.stat3 = Nuevo<GUIText>();
        Loop.Run(1);
        Assert.Equal(new[] { "Knight", "ATK: 12", "MGC: 5", "DEF: 9" }, new[] { stats.name.text, stats.stat1.text, stats.stat2.text, stats.stat3.text });
    }

    [Fact]
    public void GetTexture_shows_the_image_of_the_sheet () {
        byte[] png = new byte[24];
        png[19] = 3;
        png[23] = 5;
        Archivo("example.com/image.png", png);
        Hoja("EXAMPLE_TEXTURE_SHEET_ID", "image\thttps://example.com/image.png\n");
        GetTexture texture = Nuevo<GetTexture>();
        texture.sheets = Nuevo<GoSheets>();
        texture.nettex = Nuevo<GUITexture>();
        Loop.Run(1);
        Assert.Equal((3, 5), (texture.nettex.texture.width, texture.nettex.texture.height));
    }

    [Fact]
    public void VersionCheck_compares_the_sheet_version () {
        Hoja("EXAMPLE_VERSION_SHEET_ID", "version\n2.0\n");
        GoSheets sheets = Nuevo<GoSheets>();
        VersionCheck actual = Nuevo<VersionCheck>();
        VersionCheck antigua = Nuevo<VersionCheck>();
        actual.sheets = antigua.sheets = sheets;
        actual.version = "2.0";
        antigua.version = "1.0";
        actual.status = Nuevo<GUIText>();
        antigua.status = Nuevo<GUIText>();
        Loop.Run(1);
        Assert.Equal("Your game is up to date!", actual.status.text);
        Assert.Equal("Please, update your game :(", antigua.status.text);
    }

    [Fact]
    public void GetCell_reads_a_cell_and_calls_nothing_back_on_failure () {
        // Row 2, column 2 is "d"; row 1 has only two columns, so column 3 gives ""; the MISSING
        // sheet has no file, so WWW sets an error and that callback never runs, which leaves two
        // values.
        Hoja("SHEET", "a\tb\nc\td\n");
        List<string> valores = new List<string>();
        GoSheets sheets = Nuevo<GoSheets>();
        sheets.GetCell("https://docs.google.com/spreadsheets/u/0/d/SHEET/export?format=tsv", 2, 2, (url, column, row, value) => valores.Add(value));
        sheets.GetCell("https://docs.google.com/spreadsheets/u/0/d/SHEET/export", 3, 1, (url, column, row, value) => valores.Add(value));
        sheets.GetCell("https://docs.google.com/spreadsheets/u/0/d/MISSING/export", 1, 1, (url, column, row, value) => valores.Add(value));
        Loop.Run(1);
        Assert.Equal(new[] { "d", "" }, valores);
    }

    [Fact]
    public void Settings_are_stored_and_read_back_by_the_next_Start () {
        AdManager ads = Ads();
        ads.set_tiempo_interstitial("7");
        ads.set_por_admob_interstitial("60");
        ads.set_admob_interstitial("unit");
        ads.set_startapp_developer("dev");
        Assert.Equal((7, 60, "unit", "dev"), (ads.interstitial_time, ads.Porcentaje_Admob_Interstitial, ads.Admob_Interstitial, ads.StartApp_DeveloperID));
        Assert.Throws<FormatException>(() => ads.set_tiempo_interstitial("soon"));
        Assert.Equal(7, ads.interstitial_time);

        // Reset destroys the scene, the constructor's AssetLoader included, but leaves the
        // PlayerPrefs file, so the next AdManager's Start can read back what the first one stored.
        Loop.Reset();
        Nuevo<AssetLoader>();
        AdManager siguiente = Ads();
        Assert.Equal((7, 60, "unit", "dev"), (siguiente.interstitial_time, siguiente.Porcentaje_Admob_Interstitial, siguiente.Admob_Interstitial, siguiente.StartApp_DeveloperID));
    }

    [Fact]
    public void activar_publi_configures_the_networks_and_preloads () {
        AdManager ads = Ads();
        ads.set_admob_banner("banner");
        ads.set_admob_interstitial("interstitial");
        ads.set_por_admob_banner("99");
        ads.activar_publi();
        Assert.False(ads.agent.autoLoadBannerAd);
        ads.set_por_admob_banner("100");
        ads.activar_publi();
        Assert.True(ads.agent.autoLoadBannerAd);
        Assert.Equal(("banner", "interstitial"), (ads.agent.bannerAdUnitIdAndroid, ads.agent.interstitialAdUnitIdAndroid));
        Assert.True(ads.Admob.activeSelf && ads.StartApp.activeSelf);
        // Admob turns ready after 1.75 s and by 2.5 s from activar_publi; the start also waits 2.5
        // s before its first show.
        Loop.Run(1.75f);
        Assert.False(ads.admob_is_ready);
        Loop.Run(0.75f);
        Assert.True(ads.admob_is_ready);
    }

    [Fact]
    public void mostrar_interstitial_follows_the_interval_and_the_percentages () {
        AdManager ads = Ads();
        ads.set_tiempo_interstitial("1");
        ads.set_admob_interstitial("unit");
        ads.set_startapp_developer("dev");
        ads.set_startapp_applicationID("app");
        ads.set_por_admob_interstitial("50");
        ads.set_por_startapp_interstitial("50");
        ads.activar_publi();
        Loop.Run(0.5f);
        Assert.Equal("", Mostrar(ads));

        Loop.Run(2);
        Assert.StartsWith("Admob interstitial shown", Mostrar(ads));
        Assert.False(ads.admob_is_ready);
        // Showing used up the loaded Admob interstitial and it is still not back a second later,
        // so this show goes to StartApp.
        Loop.Run(1);
        Assert.False(ads.admob_is_ready);
        Assert.StartsWith("StartApp interstitial shown", Mostrar(ads));
        Loop.Run(1.5f);
        Assert.True(ads.admob_is_ready);

        ads.set_por_admob_interstitial("40");
        Assert.StartsWith("StartApp interstitial shown", Mostrar(ads));
    }

    [Fact]
    public void A_failed_interstitial_load_is_retried () {
        AdManager ads = Ads();
        ads.activar_publi();
        Loop.Run(3);
        Assert.False(ads.admob_is_ready);
        ads.agent.interstitialAdUnitIdAndroid = "unit";
        Loop.Run(0.5f);
        Assert.True(ads.admob_is_ready);
    }

    [Fact]
    public void PRO_VERSION_turns_the_ads_off () {
        AdManager ads = Nuevo<AdManager>();
        ads.PRO_VERSION = true;
        ads.Admob = new GameObject();
        ads.Admob.SetActive(false);
        Loop.Run(1);
        Assert.Equal(20, ads.interstitial_time);
        // An interval of 0 rules out the wait as the reason nothing is shown, so the Admob object
        // staying inactive comes from PRO_VERSION.
        ads.interstitial_time = 0;
        ads.activar_publi();
        ads.mostrar_interstitial();
        Assert.False(ads.Admob.activeSelf);
        // The default of -1 tells an absent key from a stored one, so this shows the interval was
        // never written.
        Assert.Equal(-1, PlayerPrefs.GetFloat("K_tiempo", -1));
    }

    [Fact]
    public void delete_GO_ads_destroys_the_ad_objects () {
        AdManager ads = Ads();
        ads.activar_publi();
        ads.delete_GO_ads();
        // FindObjectOfType looks only in active objects still in the scene, so null means neither
        // component is left in one.
        Assert.Null(UnityEngine.Object.FindObjectOfType<AdmobAdAgent>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<StartAppManager>());
    }
}
