/*
 * Sets up AdMob interstitials and the rate-us popup. It also throttles how often ads are shown.
 * Awake copies the Inspector values into static fields so that the static Show methods can work
 * without an instance. The ad timer starts in Awake, so the first ad is blocked until the minimum
 * interval has passed.
 */
using System;
using UnityEngine;

public class MobileController : MonoBehaviour
{
    public string InterstitialId;
    public string RateUrl;
    public float MinTimeBetweenInterstitial;  
    static float minTimeBetweenInterstitial;
    static float lastInterstitialShow;
    static string rateUrl = null;

    protected void Awake()
    {
        DontDestroyOnLoad(gameObject);
        lastInterstitialShow = Time.realtimeSinceStartup;
        minTimeBetweenInterstitial = MinTimeBetweenInterstitial;
        rateUrl = RateUrl;
        InitInterstisial();
    }

    private void InitInterstisial()
    {
        Debug.Log("InitInterstisial");

        // An AdMob controller that is already set up keeps running; only its unit id is switched,
        // and only if it differs.
        if (AndroidAdMobController.instance.IsInited) {
            if (!AndroidAdMobController.instance.InterstisialUnitId.Equals(InterstitialId)) {
                AndroidAdMobController.instance.SetInterstisialsUnitID(InterstitialId);
            }
        }
        else {
            AndroidAdMobController.instance.Init(InterstitialId);
        }
    }

    public static void ShowInterstisial()
    {
        Debug.Log("ShowInterstisial");
        // The ad is skipped while less than the minimum interval has passed since the last shown
        // ad or since Awake. For example, with a minimum of 60 and Awake at 2 s, ads stay blocked
        // until 62 s. Skipped calls do not reset the timer.
        if (Time.realtimeSinceStartup < lastInterstitialShow + minTimeBetweenInterstitial) {
            Debug.Log("too early to show ads");
            return;
        }

        lastInterstitialShow = Time.realtimeSinceStartup;
        AndroidAdMobController.instance.StartInterstitialAd();
    }

    public static void ShowRateDialog()
    {
        AndroidRateUsPopUp.Create("Rate Us", "Please, rate us. Thanks!", rateUrl);
    }
}
