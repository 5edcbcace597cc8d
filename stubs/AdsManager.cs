// Stand-in for the ad service: there is no ad network here, so it shows no ad and prints that one
// was asked for.
using UnityEngine;

public class AdsManager : MonoBehaviour {
	public static AdsManager Instance;
	public string privacyPolicyLink;

	void Awake() {
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void ShowInterstitial() {
		Debug.Log("Ad service: interstitial asked for, no ad shown");
	}

	public void ShowVideoReward() {
		Debug.Log("Ad service: rewarded video asked for, no ad shown");
	}
}
