/*
 * Asks for the player's name, prefilled with the last name kept in PlayerPrefs, and on OK or
 * Return hides itself and adds that name with GameManager.Instance.Score to the high score list.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NameDialog : MonoBehaviour
{
	[SerializeField] TMP_InputField nameInput = null;
	[SerializeField] Button okButton = null;

	[SerializeField] HighScoreList highScoreList = null;

	protected void OnEnable()
	{
		if(PlayerPrefs.HasKey("LastPlayerName"))
		{
			nameInput.text = PlayerPrefs.GetString("LastPlayerName");
		}
		
		EventSystem.current.SetSelectedGameObject(nameInput.gameObject);
	}

	protected void Update()
	{
		if(Input.GetKeyDown(KeyCode.Return))
		{
			OK();
		}
	}

	public void OK()
	{
		this.gameObject.SetActive(false);

		var name = nameInput.text;

		// The raw text is stored even when empty, so an empty name stays empty next time while the
		// board shows "No Name".
		PlayerPrefs.SetString("LastPlayerName", nameInput.text);
		PlayerPrefs.Save();
		
		
		if(string.IsNullOrEmpty(name))
		{
			name = "No Name";
		}
		
		highScoreList.AddHighScoreEntry(name, GameManager.Instance.Score);
	}
}
