/*
 * Drives the end-of-game screen in two steps: EndgameScreenStart shows the fade, rays and final
 * distance text and hides gameplay objects, then EndgameScreenReady starts a coroutine that plays
 * an outcome sound, reveals stars one by one, shows the wreath for a new high score and records
 * star tiers once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EndgameMenuManager : MonoBehaviour {

	/// <summary>
	/// Needs at least three entries, since up to three stars are enabled by index.
	/// </summary>
	public Animator[] StarsAnimatorReferences;
	public Transform EndscreenRays;
	public GameObject Fade;
	public GameObject Wreath;

	//Animator compenents
	public Animator anim;
	public Text currentScore;

	public AudioSource StarSound;
	public AudioSource SlideSound;
	public AudioSource NoStarsEarnedSound;
	public AudioSource SomeStarsEarnedSound;
	public AudioSource NewLeaderSound;

	public GameObject[] objectsToHide;


	IEnumerator StarAnimatorSequence()
	{
		int iMaxStars = GetStarsCountFromScore ();

		// The non-short-circuit & still checks both sides; a new high score with zero stars plays
		// the "some stars" sound.
		if(iMaxStars == 0 & Global.iScore <= Global.iFBHighScore)
		{
            if (Global.bSoundActive)
                NoStarsEarnedSound.Play();
        }
		else if(Global.bSoundActive)
            SomeStarsEarnedSound.Play();

		for(int i = 0; i < iMaxStars; i++)
		{
            if (Global.bSoundActive)
                StarSound.Play();
            StarsAnimatorReferences[i].enabled = true;
			// Real-time wait, so stars keep appearing whatever Time.timeScale is.
			yield return new WaitForSecondsRealtime (0.45f);
		}

		if (Global.iScore > Global.iFBHighScore)
		{
			Wreath.GetComponentInChildren<Animator>().enabled = true;
			if (Global.bSoundActive)
				NewLeaderSound.Play();
		}

		// Only the final tier is logged, so three stars never logs tiers 1 or 2; each PlayerPrefs
		// key makes its event fire once.
		switch (iMaxStars) {
		case 1:
			if (!PlayerPrefs.HasKey ("Tier1Reached")) {
				_GM.instance.fbManager.LogScoreEvent (customAppEventName.customAppEvent_ReachedScoreTier1);
				PlayerPrefs.SetInt ("Tier1Reached", 1);
				PlayerPrefs.Save ();
			}
			break;
		case 2:
			if (!PlayerPrefs.HasKey ("Tier2Reached")) {
				_GM.instance.fbManager.LogScoreEvent (customAppEventName.customAppEvent_ReachedScoreTier2);
				PlayerPrefs.SetInt ("Tier2Reached", 1);
				PlayerPrefs.Save ();
			}
			break;
		case 3:
			if (!PlayerPrefs.HasKey ("Tier3Reached")) {
				_GM.instance.fbManager.LogScoreEvent (customAppEventName.customAppEvent_ReachedScoreTier3);
				PlayerPrefs.SetInt ("Tier3Reached", 1);
				PlayerPrefs.Save ();
			}
			break;
		}
	}

	/// <summary>
	/// Returns how many of the first three milestones the score reaches. With milestones 100, 200,
	/// 300: a score of 250 gives 2, and 300 gives 3.
	/// </summary>
	int GetStarsCountFromScore()
	{
		for(int i = 0; i < 3; i ++)
		{
			if (Global.iScore < Global.Milestones [i])
				return i;
		}
		return 3;
	}

	void EndgameScreenStart()
	{
		Fade.SetActive (true);
        if (Global.bSoundActive)
            SlideSound.Play ();
		print (Global.iScore + ":" + Global.iFBHighScore);
		EndscreenRays.GetComponent<Animator> ().enabled = true;
		currentScore.text = _GM.instance.distance.text;

		for(int i = 0; i < objectsToHide.Length; i++)
		{
			objectsToHide [i].SetActive (false);
		}
	}

	void EndgameScreenReady()
	{
		StartCoroutine(StarAnimatorSequence ());
		// Set as soon as the coroutine starts, before the stars finish.
		_GM.instance.bIsEndgameMenuReady = true;
	}
}
