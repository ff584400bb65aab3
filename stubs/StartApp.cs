// Stand-in for the StartApp SDK (an ad service), not the SDK: nothing is fetched or drawn. It loads an
// ad only when both ids are set, and a shown ad is printed.
public static class StartAppSdk {
    static string developerId;
    static string applicationId;
    static bool loaded;

    public static void Init (string developer, string application) {
        developerId = developer;
        applicationId = application;
    }

    public static bool LoadAd () {
        loaded = !string.IsNullOrEmpty(developerId) && !string.IsNullOrEmpty(applicationId);
        return loaded;
    }

    public static void ShowAd () {
        if (!loaded) return;
        loaded = false;
        System.Console.WriteLine("StartApp interstitial shown");
    }
}
