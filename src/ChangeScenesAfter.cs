/*
 * Waits time seconds of scaled game time after Start, then loads the scene named sceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeScenesAfter : MonoBehaviour
{
	[SerializeField]
	private string sceneName;

	[SerializeField]
	private float time;

	private void Start()
	{
		Invoke("ChangeScene", time);
	}

	private void ChangeScene()
	{
		SceneManager.LoadScene(sceneName);
	}
}
