/*
 * Runs one level's countdown, pause, stop, success and failure flow, saving the score and
 * alternating between two ad services at game end. Start shows only the selected vehicle and
 * resets the static flags, which PlayerColliders also reads and changes. Update counts the timer
 * down only while the game is started and not paused, over or stopped, and fails the level once it
 * drops below zero. Each dialog freezes time through Time.timeScale and hides the hideAll objects.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ManagerScript : MonoBehaviour {

	int score;
	int totalCash;
	public Text timeText ;
	public Text mainTimeText;
	int gameTime;
	



	
	public GameObject dia_pause;
	public GameObject dia_success;
	public GameObject dia_failed;
	public GameObject btn_pause;
	public GameObject[] hideAll;

	/// <summary>
	/// Static fields keep their values across scene loads, so Start resets them for each level.
	/// </summary>
	public static bool isGameStart;
	public static bool isGameOver;
	public static bool isGamePaused;
	public static bool isStop ;
	public bool checktotalscore ;

	public float gametime = 20f ;

	public int xTruck;

	public GameObject[] activeVehicle;
	// Use this for initialization
	void Start () {
		
		Advertisement.Initialize (AdsTest.UnityAdsId, false);

		Time.timeScale = 1;
		checktotalscore = false ;
		// Every vehicle except the one at the saved "SelectedTruck" index is deactivated; with
		// nothing saved the index is 0.
		for (int i = 0; i < activeVehicle.Length; i++) {
						if (i != PlayerPrefs.GetInt ("SelectedTruck")) {
								activeVehicle [i].SetActive (false);
						}
				}
		Time.timeScale = 1;
		isGamePaused = false;
		isGameOver = false;
		isGameStart = true;
		isStop = false ;
	}
	
	// Update is called once per frame
	void Update () {
		
		// The texts show the previous frame's gameTime because it is refreshed after them;
		// gametime 19.6 shows as 19.
		mainTimeText.text = gameTime.ToString ();
		timeText.text = gameTime.ToString ();
		gameTime = (int) gametime;

	
		
		if (!isGamePaused && !isGameOver && !isStop && isGameStart) {
			if(gametime >= 0.0f )
			{
				gametime -= Time.deltaTime;
			}
			else{
				
				Dia_Failed();
				
			}
			
			
			
			if (isStop)
			{
				DeactiveActiveAll(false);
				
			}
		}

	}


	private void CallAd()
	{
		
		// "GameOver" flips between 0 and 1, so successive calls alternate between the AdMob
		// interstitial and a Unity ad.
		if(PlayerPrefs.GetInt("GameOver") == 0)
		{
			AdsTest._ShowAdmobInterstitial();
			PlayerPrefs.SetInt("GameOver",1);
		}
		else
		{
			StartCoroutine(ShowUnityAdWhenReady());
			PlayerPrefs.SetInt("GameOver",0);
		}
		
	}

	public void Dia_Success() {

		// The ad is requested before the state check, so it plays even when the dialog is not
		// shown.
		CallAd();
		if (!isGamePaused && !isGameOver && isGameStart)
		{
			
			Time.timeScale = 0;
			dia_success.SetActive(true);
			isGameOver = true;
			TotalScore();
			DeactiveActiveAll(false);
		}


	}



	public void Dia_Failed() {

		if (!isGamePaused && !isGameOver && !isStop && isGameStart)
		{
			AdsTest._ShowAdmobInterstitial();
			Time.timeScale = 0;
			isGameOver = true;
			dia_failed.SetActive(true);
			DeactiveActiveAll(false);
		}
	




	}

	public void Dia_Paused() {
		if (!isGamePaused && !isGameOver && !isStop && isGameStart) {

			isGamePaused = true;
			Time.timeScale = 0;
			dia_pause.SetActive (true);
			DeactiveActiveAll (false);
		}
	}

	void TotalScore()
	{
	
		// Adds this level's score to the saved total; 1000 saved plus 150 earned stores 1150.
		totalCash = PlayerPrefs.GetInt("totalScore") + score;
		PlayerPrefs.SetInt("totalScore",totalCash);
	}

	public void Btn_MainMenu() {
		Application.LoadLevel(0);

	}

	public void Btn_Paused() {
		
		Dia_Paused();

		}


	public void Btn_Restart() {
		AdsTest._ShowAdmobInterstitial();
		// timeScale carries over to the next scene, so it is set back to 1 before loading.
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
	}

	public void Btn_Resume() {
		isGamePaused = false;
		Time.timeScale = 1;
		dia_pause.SetActive(false);
		DeactiveActiveAll(true);
		
		
	}





	public void Btn_Next() {
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel+1);

	}
	void DeactiveActiveAll(bool active) {
		foreach (GameObject g in hideAll) {
			if (active)
				g.SetActive (true);
			else
				g.SetActive (false);
		}
	}
	private IEnumerator ShowUnityAdWhenReady()
	{
		// Waits one frame at a time until an ad is ready.
		while(!Advertisement.isReady())
			yield return null;
		Advertisement.Show();
	}


	public void SetScore()
	{
		score =score+50 ;
	}
	public void Stop()
	{
		if (!isGamePaused && !isGameOver && !isStop && isGameStart)
		{
			isStop = true;
			DeactiveActiveAll(false);
		}
	}
	public void Continue()
	{if (!isGamePaused && !isGameOver  && isStop && isGameStart)
	{
		isStop = false;
	}
		// Runs even when the guard fails, so the hidden objects always reappear.
		DeactiveActiveAll(true);
	}
}
