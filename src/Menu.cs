/*
 * Drives the main menu buttons. Most handlers first play the shared click sound through SoundBase,
 * then change menu state or hand off to the GamePlay, Purchaser, sharing or Google Play Games
 * code. The sound setting lives in PlayerPrefs under "Sound", where 0 means muted and any other
 * value, including the default of 1 when unset, means on. Start and ToogleSounds both keep the
 * icon sprite and the audio volume matched to that value.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour {

    public Sprite soundOff;
    public Sprite soundOn;
    public Image soundImage;

	void Start () {
	    // Applies the saved setting on load so the icon and the volume agree with what
	    // ToogleSounds last stored.
	    if(PlayerPrefs.GetInt("Sound", 1) == 0) {
            soundImage.sprite = soundOff;
            SoundBase.Instance.audioSource.volume = 0f;
        } else {
            soundImage.sprite = soundOn;
            SoundBase.Instance.audioSource.volume = 1f;
        }
	}

    public void Rate() {
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        Application.OpenURL("market://details?id=com.example.holes");
    }

    public void Leaderboards() {
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        // The first tap while signed out only activates the platform and starts sign-in; the
        // leaderboard UI opens on a later tap, once the user is authenticated.
        if(!Social.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.Activate();
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).Authenticate(ProcessAuthentication);
        }
        else
        {
           ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
        }
    }

    /// <summary>
    /// Sign-in callback: on failure nothing changes, so the next Leaderboards tap tries to
    /// authenticate again.
    /// </summary>
    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated");
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).SetDefaultLeaderboardForUI("LEADERBOARD_ID");
            GamePlay.Instance.isAndroidGamePlayEnabled = true;
        }
    }

    public void ToogleSounds() {
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        // Any nonzero stored value counts as on, so the toggle mutes and stores 0; otherwise it
        // restores full volume and stores 1.
        if(PlayerPrefs.GetInt("Sound", 1) != 0) {
            soundImage.sprite = soundOff;
            SoundBase.Instance.audioSource.volume = 0f;
            PlayerPrefs.SetInt("Sound", 0);        
        } else {
            soundImage.sprite = soundOn;
            SoundBase.Instance.audioSource.volume = 1f;
            PlayerPrefs.SetInt("Sound", 1);
        }
        // Writes the preference to disk at once instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    public void Play() {
        GamePlay.Instance.StartGame();
    }

    public void Retry() {
        GamePlay.Instance.RetryGame();
    }

    public void FBLike() {
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        // Records the level clock so the web address can also be opened when no more than one
        // second has passed since the app-scheme call.
        float _time = Time.timeSinceLevelLoad;
        string _fbId = "FACEBOOK_PAGE_ID";
        string _fbProfileScheme = "fb://profile/" + _fbId;
        string _fbProfile = "https://facebook.com/" + _fbId;
        Application.OpenURL(_fbProfileScheme);

        if(Time.timeSinceLevelLoad - _time <= 1f) {
            Application.OpenURL(_fbProfile);
        }
    }

    public void DiamondsMenu() {
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        // Swaps the main button group for the shop panel; BackFromDiamondsMenu reverses both
        // flags.
        GamePlay.Instance.mainButtons.SetActive(false);
        GamePlay.Instance.shop.SetActive(true);
    }

    public void BackFromDiamondsMenu() {
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        GamePlay.Instance.mainButtons.SetActive(true);
        GamePlay.Instance.shop.SetActive(false);
    }

    public void NoAds() {
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        Purchaser.Instance.BuyNoAds();
    }

    public void RestorePurchase() {
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        Purchaser.Instance.RestorePurchases();
    }

    public void ShareApp() {
        SoundBase.PlayOneShot(SoundBase.Instance.click);
        // Builds the share text from the current score at the moment of the tap.
        NativeShare.Share("Check out this game! I scored " + GamePlay.Instance.score.ToString() + " points in #Holes", null, "http://holes.example/share", string.Empty, "text/html", false, "Select sharing app");
    }
    
}
