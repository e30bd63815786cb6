/*
 * Runs a play session and the player's stored progress. Awake loads best score, diamonds, ad
 * setting and patterns through ZPlayerPrefs and sets up Play Games. StartGame, EndGame and
 * RetryGame then drive the UI, sound, Tile and Platform_Base through one run. Setting score calls
 * ScoreChanged, which raises speed. Diamonds picked up during a run change only the in-memory
 * count until EndGame or SpendDiamonds saves them.
 */
using DG.Tweening;
using GooglePlayGames.BasicApi;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// JsonUtility cannot serialize a bare List at top level, so the unlocked list is wrapped in this
/// object for saving.
/// </summary>
[Serializable]
public class WrappingClass
{
	public List<int> ToWrap;
}

public class GamePlay : MonoBehaviour
{
	public static GamePlay Instance;
	
	public GameObject hail;
	public GraphicRaycaster raycaster;
	public Image gesture;
	public GameObject mainButtons;
	public GameObject endGameButtons;
	public GameObject shop;
	public Text scoreLabel;
	public Text scoreBestLabel;
	public Text diamondsLabel;
	public Text addDiamondsLabel;
	public CanvasGroup addDiamondsCG;

	public float speed = 0.05f;
	public float platformOffset = 0.25f;


	#region Keys
	/// <summary>
	/// Key names under which values are stored through ZPlayerPrefs; a changed key no longer reads
	/// values saved under the old one.
	/// </summary>
	public static string sScoreBest = "FEFfeojrig2"; 
	public static string sDiamonds = "foeiwjo232";
	public static string sPattern = "r23faoija";
	public static string sPatternUnlocked = "grjeoiaj439";
	public static string sNoAds = "0rfue9vs"; 
	#endregion

	public bool noads;
	public int pattern;
	public List<int> patternUnlocked;
	int _score;
	int _combo;
	public int diamonds;
	public int scoreBest;

	public bool gameStarted;
	public int score
	{
		get
		{
			return _score;
		}
		set
		{
			_score = value;
			ScoreChanged();
		}
	}
	public int combo
	{
		get
		{
			return _combo;
		}
		set
		{
			_combo = value;
			ComboChanged();
		}
	}

	/// <summary>
	/// Kept in plain PlayerPrefs rather than ZPlayerPrefs; each set writes to disk at once.
	/// </summary>
	public int playCount
    {
		get
        {
			return PlayerPrefs.GetInt("playCount");
        }
		set
        {
			PlayerPrefs.SetInt("playCount", value);
			PlayerPrefs.Save();
        }
    }

	public int beatBestScoreCount
	{
		get
		{
			return PlayerPrefs.GetInt("beatBestScoreCount");
		}

		set
		{
			PlayerPrefs.SetInt("beatBestScoreCount", value);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Stored as 1 or 0. Awake activates Play Games and signs in only when it reads 1, and
	/// ProcessAuthentication writes 1 after a successful sign-in.
	/// </summary>
	public bool isAndroidGamePlayEnabled
    {
		get
        {
			return PlayerPrefs.GetInt("isAndroidGamePlayEnabled") == 1;
		}
		set
		{
			PlayerPrefs.SetInt("isAndroidGamePlayEnabled", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Native function linked into the iOS build; EndGame calls it only on
	/// RuntimePlatform.IPhonePlayer.
	/// </summary>
	[DllImport("__Internal")]
	private static extern bool DisplayReviewController();

	void Awake()
	{
		Instance = this;
		Application.targetFrameRate = 60;

		ZPlayerPrefs.Initialize("PREFS_PASSWORD", "PREFS_SALT");
		scoreBest = ZPlayerPrefs.GetInt(sScoreBest, 0, true);
		diamonds = ZPlayerPrefs.GetInt(sDiamonds, 0, true);
		noads = ZPlayerPrefs.GetInt(sNoAds, 0, true) == 1;
		pattern = ZPlayerPrefs.GetInt(sPattern, 1, true);
		// The "{}" default gives an empty object whose list is null, so a first run starts an empty list.
		patternUnlocked = JsonUtility.FromJson<WrappingClass>(ZPlayerPrefs.GetString(sPatternUnlocked, "{}")).ToWrap ?? new List<int>();

		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().RequestIdToken().Build();
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);

		if(isAndroidGamePlayEnabled)
        {
			GooglePlayGames.PlayGamesPlatform.Activate();
			Social.localUser.Authenticate(ProcessAuthentication);
		}
		diamondsLabel.text = diamonds.ToString();
	}

	void ProcessAuthentication(bool success)
	{
		if (success)
		{
			Debug.Log("Authenticated");
			((GooglePlayGames.PlayGamesPlatform)Social.Active).SetDefaultLeaderboardForUI("LEADERBOARD_ID");
			isAndroidGamePlayEnabled = true;
		}
	}

	/// <summary>
	/// Starting from StartGame's 0.05, score 1 gives 0.065, 2 gives 0.09, 3 gives 0.105 and 4 gives
	/// 0.11. Score 5 adds the every-fifth step to reach 0.1175, and score 10 gets both bumps to
	/// reach 0.1325. Only the every-fifth step checks the 0.25 limit.
	/// </summary>
	void ScoreChanged()
	{
		if(score == 1)
		{
			Tile.Instance.HideShadow();
			speed += 0.015f;
		}
		if(score == 2)
		{
			speed += 0.025f;
		}
		if(score == 3)
		{
			speed += 0.015f;
		}
		if(score == 4)
		{
			speed += 0.005f;
		}
		if(score == 10)
		{
			speed += 0.0075f;
		}
		if(score > 0 && score % 5 == 0 && speed < 0.25f)
		{
			speed += 0.0075f;
		}
		scoreLabel.text = score.ToString();
	}

	void ComboChanged()
	{
	}

	public void SetNoAds()
	{
		noads = true;
		ZPlayerPrefs.SetInt(sNoAds, 1);
		ZPlayerPrefs.Save();
		GoogleAds.Instance.HideBanner();
	}

	public void SetPattern(int toSet)
	{
		pattern = toSet;
		ZPlayerPrefs.SetInt(sPattern, pattern);
		ZPlayerPrefs.Save();
	}

	public void UnlockPattern(int toSet)
	{
		patternUnlocked.Add(toSet);
		ZPlayerPrefs.SetString(sPatternUnlocked, JsonUtility.ToJson(new WrappingClass() {
            ToWrap = patternUnlocked
        }));
		ZPlayerPrefs.Save();
	}

	/// <summary>
	/// DOKill stops an earlier fade, so rapid pickups restart the label at full opacity before it
	/// fades over one second after the delay. The total is not saved here.
	/// </summary>
	public void AddDiamonds(int count, float delay = 1)
	{
		diamonds += count;
		diamondsLabel.text = diamonds.ToString();
		addDiamondsLabel.text = "+" + count.ToString();

		addDiamondsCG.DOKill();
		addDiamondsCG.alpha = 1;
		addDiamondsCG.DOFade(0,1).SetDelay(delay);
	}
	/// <summary>
	/// Unlike AddDiamonds, this saves the new total at once.
	/// </summary>
	public void SpendDiamonds(int count, float delay = 1)
	{
		diamonds -= count;
		SaveDiamonds();
		diamondsLabel.text = diamonds.ToString();
		addDiamondsLabel.text = "-" + count.ToString();

		addDiamondsCG.DOKill();
		addDiamondsCG.alpha = 1;
		addDiamondsCG.DOFade(0,1).SetDelay(delay);
	}

	public void SaveDiamonds()
	{
		ZPlayerPrefs.SetInt(sDiamonds, diamonds);
		ZPlayerPrefs.Save();
	}

	public void StartGame()
	{
		// The canvas ignores pointer input during play; EndGame turns it back on.
		raycaster.enabled = false;
		
		SoundBase.PlayOneShot(SoundBase.Instance.start);
		SoundBase.PlayBackgroundMusic();

		hail.SetActive(false);
		mainButtons.SetActive(false);
		scoreLabel.gameObject.SetActive(true);
		gesture.gameObject.SetActive(true);
		
		// Fade-in over 0.5 s and fade-out from 2 s run as separate tweens; the hint is hidden when
		// the fade-out ends at 3 s.
		gesture.DOKill();
		gesture.DOFade(1,.5f);
		gesture.DOFade(0,1).SetDelay(2).OnComplete(() => {
			gesture.gameObject.SetActive(false);
		});

		// Setting score to 0 refreshes the label without touching speed. Speed is reset
		// afterwards, lower for a player with no best score yet.
		score = 0;
		combo = 0;
		if(scoreBest == 0) speed = 0.03f;
		else speed = 0.05f;

		gameStarted = true;
		Tile.Instance.ShowShadow();
		Platform_Base.Instance.GeneratePlatform();
	}

	public void RetryGame()
	{
		hail.SetActive(true);
		endGameButtons.SetActive(false);
		mainButtons.SetActive(true);
		scoreLabel.gameObject.SetActive(false);
		gesture.gameObject.SetActive(false);

		// Only Platform components under Platform_Base are removed; Destroy takes effect at the
		// end of the frame.
		Platform[] platforms = Platform_Base.Instance.GetComponentsInChildren<Platform>();
		foreach (var platform in platforms)
		{
			Destroy (platform.gameObject);
		}

		Tile.Instance.Reset();
	}

	public void EndGame()
	{
		raycaster.enabled = true;
		
		SoundBase.PlayOneShot(SoundBase.Instance.endGame);
		SoundBase.StopBackgroundMusic();
		
		gameStarted = false;
		Tile.Instance.EndGameColorize();
		endGameButtons.SetActive(true);
		gesture.gameObject.SetActive(false);

		ReportScore();
		playCount++;
		if(score > scoreBest)
        {
			beatBestScoreCount++;
			scoreBest = score;
			ZPlayerPrefs.SetInt(sScoreBest, scoreBest);
			ZPlayerPrefs.Save();
			scoreBestLabel.text = "NEW RECORD";
			// Review is asked after the 2nd, 5th and 11th record, on iOS alone, which has the native
			// call; the extra increment skips the counter past the trigger value.
			if (beatBestScoreCount == 2 || beatBestScoreCount == 5 || beatBestScoreCount == 11)
			{
                beatBestScoreCount++;
				if (Application.platform == RuntimePlatform.IPhonePlayer)
					DisplayReviewController();
			}
		}
		else
        {
			scoreBestLabel.text = "BEST  " + scoreBest.ToString();
		}
		// One diamond per full ten points, only above 10: score 25 gives 2, shown after a 3 s
		// delay, and score 10 gives none.
		if(score > 10)
			AddDiamonds(score / 10, 3);

		// Saves the reward together with diamonds collected during the run.
		SaveDiamonds();
	}

	public void ReportScore()
    {
        // Reports only for a signed-in user; the result callback is ignored.
        if(Social.localUser.authenticated)
        {
			Social.ReportScore(score, "LEADERBOARD_ID", success => { });
        }
    }
}
