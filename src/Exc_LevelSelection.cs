using UnityEngine;
using UnityEngine.UI;

public class Exc_LevelSelection : MonoBehaviour {
	
	public int totalLevels;			// Total levels in game
	int unlockedLevels;				// levels available to play

	public GameObject loading;		// loading
	public Sprite newImage;			// new image of unlocked levels
	public Button[] levels;			// all buttons

	// Use this for initialization
	void Start () {

		AdsTest._ShowAdmobInterstitial();

		// The saved count is capped at totalLevels; a missing key reads as 0.
		if(PlayerPrefs.GetInt("unlockedLevels") <= totalLevels)
			unlockedLevels = PlayerPrefs.GetInt("unlockedLevels");
		else
			unlockedLevels = totalLevels;

		Debug.Log (unlockedLevels);

		// Associate all the buttons in this array

		for (int i=0; i<levels.Length; i++)
		{
			// Button 0 is always open; a saved value of 2 opens buttons 0, 1 and 2.
			if(i <= unlockedLevels)
			{
				levels[i].GetComponent<Image>().sprite = newImage;
				levels[i].GetComponent<Button>().enabled = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OpenLevel(int level)
	{
		loading.SetActive(true);
		Application.LoadLevel(level);
	}
	
	public void ButtonBack()
	{
		loading.SetActive(true);
		// Goes back to the scene one build index below this one.
		Application.LoadLevel(Application.loadedLevel-1);
	}

}
