using UnityEngine;
using UnityEngine.SceneManagement;

public class SpacebarNextScene : MonoBehaviour {
    /// <summary>
    /// Must match a scene in the build settings, or loading fails.
    /// </summary>
    [SerializeField]
    private string sceneName; // name of the scene to load
    [SerializeField]
    private bool alsoAllowEscape; // allows the user to press ESC to load the scene as well

    protected void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) {
            SceneManager.LoadScene(sceneName);
        }
        // Off unless ticked in the Inspector, because bool fields start false.
        if (this.alsoAllowEscape && Input.GetKeyDown(KeyCode.Escape)) {
            SceneManager.LoadScene(sceneName);
        }
    }
}
