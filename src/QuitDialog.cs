using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

// Class for controlling the quit pop-up menu
// Used for when the player is inside the game or at the main menu
public class QuitDialog : MonoBehaviour {
    [SerializeField]
    private bool inGame;
    [SerializeField]
    private Button cancelButton;
    [SerializeField]
    private Button quitButton;
    /// <summary>
    /// Static, so other scripts can tell whether the pop-up is open. Only OnEnable and OnDisable
    /// change it.
    /// </summary>
    public static bool IsShowing;

    protected void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            this.Cancel();
        }
    }

    protected void OnEnable() {
        // Selecting Cancel first means submitting straight away closes the pop-up rather than
        // quitting.
        EventSystem.current.SetSelectedGameObject(cancelButton.gameObject);
        IsShowing = true;
    }

    protected void OnDisable() {
        IsShowing = false;
        // Clears the selection so no hidden button stays selected.
        EventSystem.current.SetSelectedGameObject(null);
    }

    public void Cancel() {
        this.gameObject.SetActive(false);
    }

    public void Quit() {
        // Hiding first runs OnDisable, which resets IsShowing before the scene changes or the app
        // exits.
        this.gameObject.SetActive(false);
        if (inGame) {
            SceneManager.LoadScene("GameOver");
        } else {
            Application.Quit();
        }
    }
}
