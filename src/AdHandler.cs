using UnityEngine;
using System;
using Heyzap;
using CodeStage.AntiCheat.ObscuredTypes;

public class AdHandler : MonoBehaviour {
	public SiegeManager manager;
	ObscuredInt coins;
	#if UNITY_IPHONE
	bool iAdLoaded;
	#endif
	ObscuredInt rechargeableCoins;
	
	Action doOnClose;
	bool didMethodAlready;
	
	public bool showingAd;
	public bool showingiAd;
	public bool showingChartBoost;
	
	bool appLovinRewardedVideoAvailable;
	
	float option;
	
	void Awake () {
		didMethodAlready = false;
		showingAd = false;
		showingiAd = false;
		showingChartBoost = false;
		appLovinRewardedVideoAvailable = false;
		coins = 0;
		rechargeableCoins = 0;
		option = 0;
#if UNITY_IPHONE
		iAdLoaded = false;
#endif

		
		HZVideoAd.Fetch();
	}
	
	public void init () {
		if(!manager.gameStarted) {
			coins = ObscuredPrefs.GetInt("coins",3);
			rechargeableCoins = ObscuredPrefs.GetInt("rechargeableCoins",2);
			option = ObscuredPrefs.GetFloat("option",0.1f);
			#if UNITY_IPHONE
			iAdLoaded = false;
			#endif
			


			HZInterstitialAd.AdDisplayListener listener = delegate(string adState, string adTag)
			{
				Debug.Log("[Zalmevel] ADDDDDD EVVVENNNNNTTTTTTTTTTT: "+adState);
				if( adState.Equals("show") )
				{
					
				}
				if( adState.Equals("hide") )
				{
					//Interstitial ad was hidden
					completeInterstitial();
					showingAd = false;

				}
				if( adState.Equals("click") )
				{
					
				}
				if( adState.Equals("failed") )
				{
					completeInterstitial();
					showingAd = false;

				}
				if( adState.Equals("available") )
				{
					//this is called when an interstitial has been successfully fetched from Heyzap or from another network
				}
				if( adState.Equals("fetch_failed") )
				{
					
				}
				if( adState.Equals("audio_starting") )
				{
				}
				if( adState.Equals("audio_finished") )
				{
				}
			};
			HZInterstitialAd.SetDisplayListener(listener);
			HZVideoAd.AdDisplayListener videoListener = delegate(string adState, string adTag)
			{
				if( adState.Equals("hide") )
				{
					completedVideoAd();
				}
			};
			HZVideoAd.SetDisplayListener(videoListener);
			Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);

			Heyzap.HZVideoAd.Fetch();
		}
	}
	
	#if UNITY_IPHONE
	void InterstitialAdDidLoadAction() {
		iAdLoaded = true;
	}
	#endif

	
	//VIDEO ADS
	public void showVideoAd() {
		if(Heyzap.HZVideoAd.IsAvailable()) {
			Heyzap.HZVideoAd.Show();
			Heyzap.HZVideoAd.Fetch();
		}
	}
	
	public bool isVideoAdAvailable() {
		return Heyzap.HZVideoAd.IsAvailable();
	}
	
	void completedVideoAdAdColony(bool ad_shown) {
		if(ad_shown) {
			completedVideoAd();
		}
	}
	
	void completedVideoAd() {
		manager.completedVideoAd();
	}
	
	
	public void insertRechargable(Action doNext) {
		didMethodAlready = false;
		if(rechargeableCoins>0) {
			rechargeableCoins--;
			
			ObscuredPrefs.SetInt("rechargeableCoins",rechargeableCoins);
			ObscuredPrefs.Save();
			
			if(!didMethodAlready) {
				doNext();
			}
			didMethodAlready = true;
		} else {
			showAd(doNext);
		}
	}
	public void insert(Action doNext) {
		didMethodAlready = false;
		
		Debug.Log ("[Zalmevel] Insert rechargable,,, what?");
		
		if(coins > 0) {
			
			Debug.Log ("[Zalmevel] coin?? : "+coins);
			
			
			coins--;
			
			ObscuredPrefs.SetInt("coins",coins);
			ObscuredPrefs.Save();
			
			if(!didMethodAlready) {
				doNext();
			}
			didMethodAlready = true;

			
		} else {
			Debug.Log ("[Zalmevel] SHOW ADDDDDDD");
			showAd(doNext);
		}
		
	}
	
	public void reShowAd() {
		Debug.Log ("[Zalmevel] reshow");
		
	}
	
	
	
	void showAd (Action doNext) {
		if(!manager.gameStarted) {
			showingAd = true;
			Heyzap.HZInterstitialAd.Show();
			doOnClose = doNext;
		} else {
			if(!didMethodAlready) {
				doNext();
			} 
			didMethodAlready = true;
		}
	}
	


	
	void completeInterstitial() {
		if(showingAd) {
			Debug.Log ("complete");
			if(rechargeableCoins <= 0) {
				rechargeableCoins = 2;
				ObscuredPrefs.SetInt("rechargeableCoins",rechargeableCoins);
				ObscuredPrefs.Save();
			} else if(coins <= 0) {
				if(UnityEngine.Random.value < option) {
					coins = 1;
					ObscuredPrefs.SetInt("coins",coins);
					ObscuredPrefs.Save();
					
					option -= 0.2f;
					if(option < 0.0f) {
						option = 0.0f;
					}
					
					ObscuredPrefs.SetFloat("option",option);
				} else {
					option = 0;
					ObscuredPrefs.SetFloat("option",option);
				}
				
			}
		}
		#if UNITY_IPHONE
		if(!iAdLoaded)
			iAdBannerController.instance.LoadInterstitialAd();
		#endif
		
		//call the doOnClose
		if(!didMethodAlready) {
			Debug.Log ("[Zalmevel] doing on close!");

			doOnClose();
		} else {
			Debug.Log ("[Zalmevel] doing on close?");
		}
		didMethodAlready = true;
	}
	
	#if UNITY_IPHONE
	public void InterstitialDidFailWithErrorAction() {
		if(showingiAd) {
			iAdBannerController.instance.LoadInterstitialAd();
			if(!didMethodAlready && doOnClose!=null) {
				doOnClose();
			}
			didMethodAlready = true;
			iAdLoaded = false;
			showingAd = false;
		}
	}
	#endif
	

	
	public void InterstitialAdDidFinishAction() {
		if(showingiAd ) {
			completeInterstitial();
			showingAd = false;
			showingiAd = false;
		} else if(showingAd) {
			completeInterstitial();
			showingAd = false;
		} 
		
		if(showingChartBoost) {
			//Ad did finish and closed
			showingChartBoost = false;
		} 
	}
}
