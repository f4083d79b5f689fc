/*
 * Redraws the HUD each frame from GameManager and the tagged Player: HP picks a health sprite, a
 * rise in power-ups shows a timed notice, and the boss bar's width follows the boss's HP share. It
 * also shows the won image and opens the quit dialog on Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// The UI class, used for displaying information from the game to the user via a Canvas element
public class UI : MonoBehaviour {
    [SerializeField]
    private Canvas uiCanvas;
    [SerializeField]
    private RectTransform viewportRect;
    [SerializeField]
    private Image health;
    [SerializeField]
    private Sprite[] healthSprites;
    [SerializeField]
    private GameObject gotBlueberry;
    private const float BLUEBERRY_UI_TIME = 2.5f;
    private TimeSince timeSinceGotBlueberry = new TimeSince();
    private int prevNumPowerups;
    [SerializeField]
    private GameObject bossHealthBar; // health bar for boss
    [SerializeField]
    private RectTransform bossHealthBarFill; // boss health bar fill
    private float bossHealthFillWidth; // for calculating boss health %
    [SerializeField]
    private Image wonLevel;
    private Player player;
    [SerializeField]
    private GameObject quitDialog;

    private Player Player {
        get {
            // The tag search repeats each frame until a Player exists, then the cached reference
            // is reused.
            if (player == null) {
                GameObject gameObject = GameObject.FindGameObjectWithTag("Player");
                if (gameObject != null) {
                    player = gameObject.GetComponent<Player>();
                }
            }

            return player;
        }
    }

    protected void Awake() {
        // The full width is taken once here, so later fills scale from it: 200 wide at 0.25 HP
        // gives 50.
        this.bossHealthFillWidth = bossHealthBarFill.sizeDelta.x;
        // Starting at the maximum keeps the notice hidden until the first rise in power-ups.
        timeSinceGotBlueberry = float.MaxValue;
    }

    protected void Update() {
        if (Player != null) {
            // Clamping keeps the index in range: HP 5 with four sprites uses index 3, and negative
            // HP uses index 0.
            health.sprite = healthSprites[Mathf.Clamp(Player.HP, 0, healthSprites.Length - 1)];
        }

        // The blueberry is the berry power's pick-up, so the notice shows when power-ups rise.
        if (GameManager.Instance.Powerups > prevNumPowerups) {
            timeSinceGotBlueberry = 0f;
        }
        prevNumPowerups = GameManager.Instance.Powerups;
        gotBlueberry.SetActive(timeSinceGotBlueberry < BLUEBERRY_UI_TIME);

        bossHealthBar.SetActive(GameManager.Instance.BossIsActive);
        if (GameManager.Instance.BossIsActive) {
            bossHealthBarFill.sizeDelta = new Vector2(bossHealthFillWidth * GameManager.Instance.ActiveBoss.PercentHP, bossHealthBarFill.sizeDelta.y);
        }

        wonLevel.enabled = GameManager.Instance.LevelWon;

        // While the dialog is showing, Escape is left to it to close itself.
        if (Input.GetKeyDown(KeyCode.Escape) && !QuitDialog.IsShowing) {
            quitDialog.SetActive(true);
        }
    }
}
