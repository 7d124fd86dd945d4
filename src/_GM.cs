/*
 * Central game manager that other scripts reach through the static instance for shared state and
 * references. Awake sets up the singleton and either shows the main menu or starts the countdown
 * at once after a restart; it also starts the connectivity and battery coroutines. Start loads the
 * high score and refreshes the record sign, cup and best display. Update copies fTimeSpeed into
 * Time.timeScale every frame, runs the countdown, tracks score and best, and handles a loss in the
 * first frame it sees one during play. Scores go to Facebook through the leaderboard or to
 * PlayerPrefs, and Restart reloads the active scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class _GM : MonoBehaviour {
	/// <summary>
	/// Set by the first _GM to wake; any later copy destroys its own GameObject.
	/// </summary>
	public static _GM instance = null;

	public GameObject[] bagsGO;
	public GameObject[] bags;
	public Rigidbody2D[] bagsRB;
	public SkinnedMeshRenderer[] bagsSMesh;
	public Material bagsGhostMaterial;
	public GameObject GhostBag;
	public float fSecondsToCount;
	public Vector2 v2DonkeySpeedAfterStart, v2CurrentWindForce;
	public int  RevivesUsedPerSession;
	/// <summary>
	/// Countdown seconds left, reset from fSecondsToCount in Awake, so each scene load begins a
	/// fresh count.
	/// </summary>
	float fCounter;
	public bool bIsCounting, bIsInGame, bIsInMenu, bIsReviving, bGameLost, bIsInDebug;
	public bool bWasHitByBag;
	/// <summary>
	/// Buttons set this in OnMouseDown and clear it in their LateUpdate.
	/// </summary>
	public bool bButtonHitInThisFrame;
	public GameObject TopLeaderStars, Stars_1, Stars_2, Stars_3;
	public GameObject DisclaimerDialogue;

	/// <summary>
	/// Best Facebook score so far. UpdateBestScore seeds it, and Update raises it as the run beats
	/// it.
	/// </summary>
	int tmpFBscore;
	/// <summary>
	/// True for one real-time second after a loss; Restart does nothing during that time.
	/// </summary>
	bool bRestartBlocked;
	public int iBG_Shift_Number = 3;
	public GroundSpawner groundSpawner;
	public int iGroundCount = 3, iBagCount = 10;
	/// <summary>
	/// fTimeSpeed is the wanted time scale, applied in Update. fStoredTimeScale is the value
	/// restored after an app pause or a tutorial slowdown.
	/// </summary>
	public float fTimeSpeed, fStoredTimeScale;
	public AddForceScript Donkey;
	public Animator DonkeyAnimator;
	public Text counter, distance, best;
	public GameObject controls, tapParticles;
	public BagSpawn bagSpawn;
	public float fBG_width = 140f;
	public CloudSpawner cloudSpawn;
	public GameObject RecordSign, mileSign;
	public Text LogText;

	public FBLeaderboard Leaderboard;
	public FBUserpicManager UserpicManager;
	public GameObject RecordCup;
	public FBMan fbManager;
	public OptionsMenu optionsMenu;
	public OptionsButton optionsButton;
	public Tutorial tutorial;
	public GameObject ui_cursor, canvas, FXcanvas;
	public Transform ParallaxRef, CartRef;
	Animator anim;
	long [] looseVibroPattern = new long[] {0, 15,40, 18,40, 20,200, 30,160, 40};
	/// <summary>
	/// Resting place of the record sign; UpdateRecordSign moves the sign back here before each
	/// recompute.
	/// </summary>
	Vector3 defaultRecordSignPos = new Vector3(-46f, 38, 2f);
	Vector3 recordSignCurrentPos, mileSignCurrentPos;
	public AudioSource bagDropSound, gameLostSound;
	public IAPManager Purchases;
	public GameObject AdsButton;
	public bool bIsEndgameMenuReady;

	public void OnStoreReady () {
		// Start also calls this when the store was already initialised, so the no-ads receipt is
		// honoured either way.
		if(Purchases.ReceiptExistFor(IAPManager.NO_ADS_ID)) disableADS();
	}
	public void disableADS () {
		controls.GetComponent<Controls>().GetRevives.gameObject.SetActive(false);
		AdsButton.SetActive(false);
	}
	/// <summary>
	/// Writes Global.iHighScore and saves PlayerPrefs at once, unlike SaveLocalHighscore, which
	/// only sets the key.
	/// </summary>
	public static void PushHighscore () {
		PlayerPrefs.SetInt("HighScore", Global.iHighScore);
		PlayerPrefs.Save();
	}

	void OnGameLost () {
	
		// Runs once per loss from Update. It ends any tutorial slowdown, gives loss feedback, asks
		// logged-in Facebook users without publish permission to grant it, and blocks restart for
		// a moment.
		tutorial.ForceStopTutorial();
		// Devices with vibration get only the pattern. The loss sound plays only where vibration
		// is unsupported and sound is on.
		if(SystemInfo.supportsVibration) Vibration.Vibrate(looseVibroPattern, -1);
		else if (Global.bSoundActive) gameLostSound.Play();
		if (FB.IsLoggedIn && !Global.bPublishActionsEnabled) {
			StartCoroutine("ShowFBDisclaimer");
		}
		StartCoroutine("BlockImmediateRestart");
	}
    void OnApplicationPause(bool paused) {
        // On pause, the current time scale is saved and the speed set to 0. On resume, the speed
        // is restored, portrait is forced back to landscape left, and FB.ActivateApp is called
        // once the SDK is initialised.
        if (paused) {
            fStoredTimeScale = Time.timeScale;
            fTimeSpeed = 0;
        } else {
            fTimeSpeed = fStoredTimeScale;
            if(Screen.orientation == ScreenOrientation.Portrait) Screen.orientation = ScreenOrientation.LandscapeLeft;
            if (FB.IsInitialized) {
                FB.ActivateApp();
            }
        }
    }
	
	IEnumerator BlockImmediateRestart () {
		bRestartBlocked = true;
		// A realtime wait keeps the block at one second even when the time scale is low or zero.
		yield return new WaitForSecondsRealtime(1f);
		bRestartBlocked = false;
	}
	IEnumerator ShowFBDisclaimer () {
		// Input in the first 2 real seconds is ignored. After that, a tap or joystick button hides
		// the dialogue and starts the publish-permission login.
		Animator anim =  instance.DisclaimerDialogue.GetComponent<Animator>();
		anim.SetFloat("Speed",1f);
		yield return new WaitForSecondsRealtime(2f);
		while(true) {
			if(Imp.Tap || Imp.AnyJoystickButton) break;
			yield return null;
		}
		instance.DisclaimerDialogue.SetActive(false);
		instance.fbManager.LoginWithPublishPermissions();
	}
	public void OnLeaderboardIsReady () {
		instance.UserpicManager.UpdatePics();
		UpdateRecordSign();
		UpdateRecordCup();
		UpdateBestScore();
	}
	public void OnLoginSuccessful () {
		fbManager.fbLoginButton.UpdateButton();
		fbManager.fbLogoutButton.UpdateButton();
		// Login only starts a leaderboard read; the score markers refresh later, in
		// OnLeaderboardIsReady.
		instance.Leaderboard.ReadLeaderboard();
	}

	IEnumerator WaitForLogout () {
		while(FB.IsLoggedIn) yield return null;
		instance.UserpicManager.UpdatePics();
		fbManager.fbLoginButton.UpdateButton();
		fbManager.fbLogoutButton.UpdateButton();
		UpdateRecordSign();
		UpdateRecordCup();
		UpdateBestScore();
		Global.iUserpicReadingCount = 0;
	}

	public void OnLogout () {
		StartCoroutine("WaitForLogout");
	}
	IEnumerator InternetConnectionListener () {
		while (true) {
			// Checked every 0.1 real seconds; any reachability other than NotReachable counts as
			// online.
			Global.bInternet = (Application.internetReachability == NetworkReachability.NotReachable) ? false : true;
			yield return new WaitForSecondsRealtime (0.1f);
		}
	}

	IEnumerator DetectLOD (){
		// Below 20% battery, measuring is skipped and the lowest level is chosen with
		// anti-aliasing off.
		if(Global.fBatteryLevel < 20) {
			QualitySettings.antiAliasing = 0;
			Global.StoreLod(0);
			yield break;
		};
		int frameCount = 0, accumulatedFPS = 0, tmpLOD = 2;
		int stableFPScycles = 0;
		// Anti-aliasing samples follow the level as 1 << lod: level 2 gives 4x, level 1 gives 2x.
		QualitySettings.antiAliasing = 1 << tmpLOD;
		Global.StoreLod(tmpLOD);
		while (true) {
			frameCount++;
			accumulatedFPS +=Global.currentFPS;

			// Each block of 120 frames is judged by its average. For example, an accumulated 5400
			// gives 45 FPS, which is under 50, so the level drops and that block doesn't count as
			// stable.
			if(frameCount >= 120) {
				stableFPScycles++;
				int avgFPS = accumulatedFPS / frameCount;
				if(avgFPS < 50) {
					stableFPScycles--;
					tmpLOD -= 1;
					// Falling below level 1 settles on level 0 with anti-aliasing off and ends
					// detection.
					if(tmpLOD < 1) {
						QualitySettings.antiAliasing = 0;
						Global.StoreLod(0);
						break;
					}
					Global.StoreLod(tmpLOD);
					QualitySettings.antiAliasing = 1 << tmpLOD;
				}
				// Counters reset per block; detection ends after six blocks at or above 50 FPS.
				frameCount = 0;
				accumulatedFPS = 0;
				//STOP DETECTING
				if(stableFPScycles > 5) {
					print("fps is stable");
					break;
				}
			}
			yield return null;
		}
	}
	IEnumerator UpdateBattery () {
		while(true) {
			Global.UpdateBatteryLevel();
			// Checked once a real minute. Below 40% battery the screen is kept awake, otherwise
			// the system setting applies. Below 20%, any level above 0 drops to 0.
			if(Global.fBatteryLevel < 40) Screen.sleepTimeout = SleepTimeout.NeverSleep;
			else Screen.sleepTimeout = SleepTimeout.SystemSetting;
			if(Global.fBatteryLevel < 20 & Global.lod > 0) {
				QualitySettings.antiAliasing = 0;
				Global.StoreLod(0);
			}
			yield return new WaitForSecondsRealtime(60f);
		}
	}

	void Awake()  {
		if(null == instance) instance = this;
		else if(this != instance) Destroy(gameObject);
		canvas.SetActive(true);
		FXcanvas.SetActive(true);
		fCounter = fSecondsToCount;
		anim = best.GetComponent<Animator>();
		Physics2D.positionIterations = 1;
		// Restart sets Global.bRestarted before reloading the scene; when it is set, the menu is
		// skipped and the countdown starts here.
		if(!Global.bRestarted ) ShowMainMenu ();
		else StartGame();
		
		DonkeyAnimator.SetBool("bIsWalking",false);
		
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Application.targetFrameRate = 60;
		
		Global.iReviveCount=PlayerPrefs.GetInt("Revives", 1);
		if(Global.iReviveCount>1) {
			PlayerPrefs.SetInt("Revives", 0);
			Application.Quit();
		}

		// Baseline speed to restore before any pause or tutorial has stored one.
		fStoredTimeScale = fTimeSpeed;
		StartCoroutine("InternetConnectionListener");
		StartCoroutine("UpdateBattery");
		// The NotAFirstLaunch key marks later launches; only the first launch measures LOD in
		// Start.
		if(PlayerPrefs.HasKey("NotAFirstLaunch")) Global.bFirstLaunch = false;
		else {
			PlayerPrefs.SetString("NotAFirstLaunch","1");
			PlayerPrefs.Save();
			Global.bFirstLaunch = true;
		}
	}
	public void Start () {
		Global.iHighScore = PlayerPrefs.GetInt("HighScore", 0);
		instance.UserpicManager.UpdatePics();
		fbManager.fbLoginButton.UpdateButton();
		fbManager.fbLogoutButton.UpdateButton();
		UpdateRecordSign();
		UpdateRecordCup();
		UpdateBestScore();
		if(Global.bFirstLaunch) {
			StartCoroutine("DetectLOD");
		}
		else {
			// Later launches reuse the stored level: 0 turns anti-aliasing off, otherwise 1 << lod
			// samples are used.
			Global.lod = PlayerPrefs.GetInt("LOD", Global.lod);
			QualitySettings.antiAliasing = Global.lod > 0 ? 1 << Global.lod : 0;
		}

		// After a restart the store is already initialised, so the owned products are checked here.
		if(Purchases.IsInitialized()) OnStoreReady();
		// The dialogue animator is held at speed 0 until ShowFBDisclaimer sets it to 1.
		var dialogueAnim = DisclaimerDialogue.GetComponent<Animator>();
		if(dialogueAnim == null) print("Animator component if NULL");
		else
		dialogueAnim.SetFloat("Speed",0f);
	}



	public void RateScoreStars(int score) {
		// At most one of three star tiers shows: 25 to 74 gives one, 75 to 124 gives two, 125 and
		// up gives three, and below 25 gives none. For example, 80 shows only Stars_2.
		if(score < 25) {
			Stars_1.SetActive(false);
			Stars_2.SetActive(false);
			Stars_3.SetActive(false);
			return;
		}
		if(score >= 25 & score < 75) {
			Stars_1.SetActive(true);
			Stars_2.SetActive(false);
			Stars_3.SetActive(false);
			return;
		}
		if(score >= 75 & score < 125) {
			Stars_1.SetActive(false);
			Stars_2.SetActive(true);
			Stars_3.SetActive(false);
			return;
		}
		if(score >= 125) {
			Stars_1.SetActive(false);
			Stars_2.SetActive(false);
			Stars_3.SetActive(true);
			return;
		}
	}

	public void UpdateBestScore () {
		// When logged in, the best is the cached Facebook score for the current user (the default
		// when there is no entry), with the top-leader stars shown when that user is the leader.
		// Otherwise the local high score is used.
		if(FB.IsLoggedIn) {
			instance.LogText.text += "Facebook BEST score... ";
			tmpFBscore = Global.ScoreCache.GetValueOrDefault(Global.sFBCurrentlyLoggedID);
			best.text = tmpFBscore.ToString();
			RateScoreStars(tmpFBscore);
			TopLeaderStars.SetActive(Global.sFBCurrentlyLoggedID == Global.sFBLeaderID);
		}
		else {
			instance.LogText.text += "Local BEST score... ";
			best.text = Global.iHighScore.ToString();
			RateScoreStars(Global.iHighScore);
			TopLeaderStars.SetActive(false);
		}
		instance.LogText.text += best.text+"\n";
	}

	public void UpdateRecordSign () {
		// The sign goes back to its default place first. It is moved only for a logged-in user who
		// isn't the leader and has a positive score, or for any positive local high score.
		int offset = -16, score = 0;
		bool isEnabled = false;
		recordSignCurrentPos = defaultRecordSignPos;
		RecordSign.transform.position = recordSignCurrentPos;
		if(FB.IsLoggedIn) {
			score = Global.ScoreCache.GetValueOrDefault(Global.sFBCurrentlyLoggedID);
			isEnabled = Global.sFBCurrentlyLoggedID != Global.sFBLeaderID & score > 0;
		}
		else {
			score = Global.iHighScore;
			isEnabled = score > 0;
		}
		if(!isEnabled) {
			print("-------- DONT MOVE THE RECORD SIGN! ---------");
			return;
		}
		RecordSign.transform.GetComponentInChildren<Text>().text = score.ToString();
		// x is origin minus 16 plus score over distanceRatio. For example, origin 0, score 300 and
		// ratio 10 give x 14.
		recordSignCurrentPos.x = Donkey.origin.x + offset + score/Donkey.distanceRatio;
		RecordSign.transform.position = recordSignCurrentPos;
		LandRecordSign();
	}
	public void LandRecordSign () {
		// Casts 20 units down on Global.lMask and drops the sign to the hit point; with no hit,
		// the sign keeps its height.
		RaycastHit2D hit = Physics2D.Raycast(recordSignCurrentPos, -Vector2.up, 20, Global.lMask);
		if(hit.collider == null) return;
		recordSignCurrentPos.y = hit.point.y;
		RecordSign.transform.position = recordSignCurrentPos;
	}

    public void UpdateRecordCup () {
		// The cup sits at a fixed default place. It moves along the track and gets its label only
		// for a logged-in Facebook high score above 5, using the same origin minus 16 plus score
		// over distanceRatio rule as the record sign.
		Vector3 recordCupCurrentPos = new Vector3(-66.7f, 31f, 2f);
		RecordCup.transform.position = recordCupCurrentPos;
		if(FB.IsLoggedIn) {
			if(Global.iFBHighScore > 5) {
				recordCupCurrentPos = new Vector3(0, 31f, 2f);
				recordCupCurrentPos.x = Donkey.origin.x - 16f + Global.iFBHighScore/Donkey.distanceRatio;
				RecordCup.transform.position = recordCupCurrentPos;
				RecordCup.transform.GetComponentInChildren<Text>().text = Global.iFBHighScore.ToString();
			}
		}
    }

	void ShowMainMenu () {
		counter.enabled = false;
    }

    void Update () {
		// Applied first, every frame, so a change to fTimeSpeed from any script takes effect here,
		// even after a loss.
		Time.timeScale = fTimeSpeed;
		if(bGameLost & !bIsInGame) return;
		if(bIsInDebug)return;

		// Clearing bIsInGame makes later frames return early above, so a loss is handled only
		// once.
		if(bGameLost) {
			bIsInGame = false;
			OnGameLost();
			Donkey.VDir = new Vector2(0,0);
			if (bWasHitByBag) 
				DonkeyAnimator.SetTrigger("bHitByBag");
			else
				DonkeyAnimator.SetBool("bIsWalking",false);
			return;
		}

		// The countdown runs in scaled time. Below 0.5 s it shows Go!; otherwise it shows the
		// rounded seconds, so 2.4 shows 2. At zero the donkey starts walking and play begins.
		if(bIsCounting)   {
			fCounter -= Time.deltaTime;
			if(fCounter <= 0) {
				bIsCounting = false;
				Donkey.VDir = v2DonkeySpeedAfterStart;
				DonkeyAnimator.SetBool("bIsWalking",true);
				counter.enabled = false;
				bIsInGame = true;
			}
			if(fCounter < .5f ) counter.text = "Go!";
			else counter.text = Mathf.RoundToInt(fCounter).ToString();
		}
		// The score is the rounded distance travelled. Beating the current best (Facebook or
		// local, depending on login) pulses the best label and copies the score into it. Only the
		// in-memory best changes here.
		Global.iScore = Mathf.RoundToInt(Donkey.distanceTravelled);
		distance.text = Global.iScore.ToString(); 
		if(FB.IsLoggedIn) {
			if(Global.iScore > tmpFBscore) {
					tmpFBscore = Global.iScore;
					anim.SetTrigger("BestPulse");
					best.text = distance.text;
			}
		}
		else if(Global.iScore > Global.iHighScore) {
			Global.iHighScore = Global.iScore;
			anim.SetTrigger("BestPulse");
			best.text = distance.text;
		}
    }

	

    public void Restart () {
		// Ignored during the block after a loss; otherwise it flags the restart, counts it and
		// reloads the current scene.
		if(bRestartBlocked) return;
		Global.bRestarted = true;
		Global.iRestartsCounter++;
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
	public void SyncHighscore () {
		instance.LogText.text += "Syncing High Score...\n";
		// When logged in and online, the leaderboard is written only if the score beats the cached
		// Facebook score; when offline or logged out, the score goes to PlayerPrefs instead.
		if(FB.IsLoggedIn) {
			if(Global.bInternet) {
				if(Global.iScore > Global.ScoreCache.GetValueOrDefault(Global.sFBCurrentlyLoggedID)) {
					Leaderboard.SaveScore();
				}
			}
			else {
				instance.LogText.text += "No Internet connection! Saving your HighScore Locally... \n";
				SaveLocalHighscore();
			}
		}

		else SaveLocalHighscore();
	}
	public void SaveLocalHighscore () {
		// Update has already raised Global.iHighScore to a record-setting score, so the >= test
		// saves it. Global.bLockedRestartOrExit is cleared whether or not anything was saved.
		if(Global.iScore >= Global.iHighScore) {
			PlayerPrefs.SetInt("HighScore", Global.iScore);
		}
		Global.bLockedRestartOrExit = false;
	}

	public void StartGame () {
		// Ignored while counting or playing, so repeat calls don't spawn bags again; it starts the
		// countdown that Update turns into play.
		if(bIsInGame || bIsCounting) return;
		bIsCounting = true;
		counter.enabled = true;
		bagSpawn.Spawn();
		RevivesUsedPerSession = 0;
		if(Global.bSoundActive) bagDropSound.Play();
	}
}
