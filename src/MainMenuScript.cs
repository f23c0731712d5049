/*
 * Drives the main menu: it calls AdsTest on load, calls RateUs once when the RateUs preference is
 * 1 and then resets it, and on Escape or ButtonExit shows exitDia while hiding hideAll, until
 * ButtonNo restores them.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {

	public GameObject[] hideAll;
	public GameObject exitDia;
	bool isExitCalled;
	void Awake(){
		AdsTest.InitializAds ();
	}
	void Start () {
		AdsTest._ShowAdmobInterstitial ();
		isExitCalled = false;
		if (PlayerPrefs.GetInt ("RateUs") == 1) {
			AdsTest.RateUs();
			PlayerPrefs.SetInt("RateUs",0);
		}
	}
	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			ButtonExit();
		}
	}
	public void ButtonPlay(){
		Application.LoadLevel (1);
	}
	public void ButtonMore(){
		AdsTest.MoreApps ();
	}
	public void ButtonYes(){
		Application.Quit ();
	}
	public void ButtonNo(){
		AdsTest._ShowLeadboltInterstitial ();
		isExitCalled = false;
		exitDia.SetActive (false);
		foreach(GameObject g in hideAll){
			g.SetActive(true);
		}
	}
	public void ButtonExit(){
		// Further Escape presses are ignored while the dialog is open; only ButtonNo clears the
		// flag.
		if (!isExitCalled) {
			isExitCalled = true;
			exitDia.SetActive (true);
			foreach (GameObject g in hideAll) {
				g.SetActive (false);
			}
		}
	}
}
