using UnityEngine;

/// <summary>
/// One audio source plays effects and music alike, so its volume mutes both.
/// </summary>
public class SoundBase : MonoBehaviour {

	public static SoundBase Instance;

	public AudioSource audioSource;
	public AudioClip click;
	public AudioClip start;
	public AudioClip endGame;
	public AudioClip diamond;
	public AudioClip music;

	void Awake() {
		Instance = this;
	}

	public static void PlayOneShot(AudioClip clip) {
		Instance.audioSource.PlayOneShot(clip);
	}

	public static void PlayBackgroundMusic() {
		Instance.audioSource.clip = Instance.music;
		Instance.audioSource.Play();
	}

	public static void StopBackgroundMusic() {
		Instance.audioSource.Stop();
	}
}
