/*
 * Writes one GameManager counter into a text label each frame, chosen by the serialized type, and
 * does nothing while no GameManager instance exists.
 */
using UnityEngine;
using TMPro;

// Class for updating UI text in the HUD (coins, powerups, collectables, score)
public class UIStat : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI amountText;
    [SerializeField]
    private Type type;

    protected void Update() {
        if (GameManager.Instance == null) {
            return;
        }

        string amount;
        switch (this.type) {
            case Type.Powerups:
                amount = GameManager.Instance.Powerups.ToString();
                break;
            case Type.Collectables:
                amount = GameManager.Instance.CollectablesTotal.ToString();
                break;
            case Type.Score:
                amount = GameManager.Instance.Score.ToString();
                break;
            case Type.Coins:
            // Coins and any unlisted value both show the coin total.
            default:
                amount = GameManager.Instance.CoinsTotal.ToString();
                break;
        }

        amountText.text = amount;
    }

    private enum Type { Coins, Powerups, Collectables, Score }
}
