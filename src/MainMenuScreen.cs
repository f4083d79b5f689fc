/*
 * Drives the main menu: each button method loads its scene by name, Quit only opens a confirmation
 * dialog, and Escape goes back to the Init scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuScreen : MonoBehaviour
{
	[SerializeField] Button playButton = null;
	[SerializeField] GameObject quitDialog = null;
	
	protected void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GoToInit();
		}

		// Re-selects the play button whenever selection is lost, so keyboard or pad navigation
		// always has a focused button.
		if(EventSystem.current.currentSelectedGameObject == null)
		{
			EventSystem.current.SetSelectedGameObject(playButton.gameObject);
		}
	}
	
	public void Play()
	{
		SceneManager.LoadScene("Intro");
	}

	public void HowToPlay()
	{
		SceneManager.LoadScene("HowToPlay");
	}

	public void HighScores()
	{
		SceneManager.LoadScene("HighScores");
	}

	public void Quit()
	{
		quitDialog.SetActive(true);
	}

	public void GoToInit()
	{
		SceneManager.LoadScene("Init");
	}
}
