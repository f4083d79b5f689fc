/*
 * Fills one high score row's name and score text, shows a highlight image for a highlighted row
 * and starts its animation, stopping it once the highlight clears.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HighScoreUI : MonoBehaviour
{
	[SerializeField] Image imhighlight = null;
	
	[SerializeField] TextMeshProUGUI tName = null;
	[SerializeField] TextMeshProUGUI tScore = null;

	[SerializeField] Animation anim = null;
	
	
	public void Set(string name, int score, bool highlight)
	{
		tName.text = name;

		// A placeholder row named "-" shows "-" instead of its -1 score.
		if(name == "-")
		{
			tScore.text = "-";
		}
		else
		{
			tScore.text = score.ToString();
		}

		imhighlight.enabled = highlight;
		
		if(highlight && !anim.isPlaying)
		{
			anim.Play();
		}
		else if(!highlight & anim.isPlaying)
		{
			anim.Stop();
		}
	}
}
