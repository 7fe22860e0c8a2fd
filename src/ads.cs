using UnityEngine;
using GoogleMobileAds.Api;

public class ads : MonoBehaviour {
	InterstitialAd interstitial;

    string appId = "ca-app-pub-0000000000000000~0000000000";

    string adUnitId = "ca-app-pub-0000000000000000/0000000000";

    void Awake()
		{
			DontDestroyOnLoad (gameObject);
#if UNITY_ANDROID
			MobileAds.Initialize (appId);

			RequestADS ();
#endif
		}

		void RequestADS()
		{
#if UNITY_ANDROID
			interstitial = new InterstitialAd (adUnitId);
			interstitial.OnAdLoaded += OnADSLoaded;
			interstitial.OnAdClosed += ADSClosed;
			AdRequest request = new AdRequest.Builder().Build();
			interstitial.LoadAd (request);
#endif
		}

		void OnADSLoaded(System.Object sender, System.EventArgs args)
		{
#if UNITY_ANDROID
			print ("ADS Loaded");
#endif
		}

		public void ShowADS()
		{
#if UNITY_ANDROID
            if (interstitial.IsLoaded()) {
				interstitial.Show ();
			}
#endif
		}
		
			void ADSClosed(System.Object sender, System.EventArgs args)
			{
#if UNITY_ANDROID
				interstitial.Destroy ();
				RequestADS ();
#endif
			}

	void Update () {
		
	}
}
