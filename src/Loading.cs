/*
 * Splash step that waits one second, then loads the scene named Game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
	void Start()
	{
		Invoke("ShowScene", 1);
	}
	void ShowScene()
	{
		SceneManager.LoadScene("Game");
	}
}
