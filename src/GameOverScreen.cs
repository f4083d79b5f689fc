/*
 * Shows the final score from GameManager and hides the name-entry dialog unless a nonzero score
 * would make highScoreList.
 */
using TMPro;
using UnityEngine;

public class GameOverScreen : MonoBehaviour
{
	[SerializeField]
	private HighScoreList highScoreList;

	[SerializeField]
	private GameObject nameDialog;

	[SerializeField]
	private TextMeshProUGUI yourScore;

	protected void Start()
	{
		int score = GameManager.Instance.Score;
		if (score == 0 || !highScoreList.ScoreWillGetOnTheBoard(score))
		{
			nameDialog.SetActive(false);
		}
		yourScore.text = "Your score:\n" + score;
	}
}
