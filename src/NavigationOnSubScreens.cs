using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Selects a starting button for keyboard navigation and sends Escape back to the menu.
/// </summary>
public class NavigationOnSubScreens : MonoBehaviour {
    [SerializeField]
    private GameObject defaultButton; // default button is selected when scene loads, press ESC to go back to menu

    protected void Start() {
        // Left unset, nothing is selected at start, but Escape still works.
        if (defaultButton != null) {
            EventSystem.current.SetSelectedGameObject(defaultButton);
        }
    }

    protected void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            this.GoToMenu();
        }
    }

    public void GoToMenu() {
        SceneManager.LoadScene("Menu");
    }
}
