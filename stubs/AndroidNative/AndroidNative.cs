// Stand-in for the Android native plug-in: ads, the rate-us dialog and in-app billing. Nothing
// reaches a store or an ad network; each call prints what the device would show.
using UnityEngine;

public class AndroidAdMobController
{
    static readonly AndroidAdMobController controller = new AndroidAdMobController();

    public static AndroidAdMobController instance { get { return controller; } }

    public bool IsInited { get; private set; }
    public string InterstisialUnitId { get; private set; }

    public void Init(string unitId)
    {
        IsInited = true;
        InterstisialUnitId = unitId;
    }

    public void SetInterstisialsUnitID(string unitId)
    {
        InterstisialUnitId = unitId;
    }

    public void StartInterstitialAd()
    {
        EngineHost.WriteLog("[Ad] interstitial " + InterstisialUnitId + " would show");
    }
}

public class AndroidRateUsPopUp
{
    public static AndroidRateUsPopUp Create(string title, string message, string url)
    {
        EngineHost.WriteLog("[Dialog] " + title + ": " + message + " (" + url + ")");
        return new AndroidRateUsPopUp();
    }
}

/// <summary>The store's billing: every purchase is answered as not paid.</summary>
public class AndroidInAppPurchaseManager
{
    static readonly AndroidInAppPurchaseManager manager = new AndroidInAppPurchaseManager();
    static bool paid;

    public static AndroidInAppPurchaseManager instance { get { return manager; } }

    public void Purchase(string SKU, System.Action<bool> onResult)
    {
        EngineHost.WriteLog("[Billing] " + SKU + (paid ? ": paid" : ": not paid"));
        onResult(paid);
    }
}
