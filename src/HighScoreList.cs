/*
 * Keeps a ten-place high score table, saves it as JSON in the app's persistent data folder, and
 * pushes it to a row of UI widgets every frame. Start loads the saved table, or fills ten
 * placeholder rows named "-" with score -1 when no file exists. AddHighScoreEntry merges a new
 * score, re-sorts, trims to ten and saves at once. ScoreWillGetOnTheBoard reads the file rather
 * than the in-memory table, so it checks against the last saved state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public class HighScoreList : MonoBehaviour
{
	[SerializeField] private HighScoreUI[] highScoresUI = null;
	
	private string highScoresFileName = "highScores.json";
	
	[Serializable]
	public class HighScoreEntry
	{
		public string Name;
		public int Score;
		
		/// <summary>
		/// Highlight is not written to JSON, so a reloaded table has no highlighted row; only
		/// entries added this session light up.
		/// </summary>
		[NonSerialized]
		public bool Highlight;

		public HighScoreEntry(string name, int score, bool highlight = false)
		{
			this.Name = name;
			this.Score = score;
			this.Highlight = highlight;
		}
	}

	[Serializable]
	public class HighScores
	{
		public HighScoreEntry[] Entries = new HighScoreEntry[10];
	}
	
	HighScores highScores;
	
	
	protected void Start()
	{
		LoadHighScores();
		
		if(highScores == null)
		{
			highScores = new HighScores();
			for(int i = 0; i < 10; i++)
			{
				highScores.Entries[i] = new HighScoreEntry("-", -1);
			}
		}
	}

	protected void Update()
	{
		for(int i = 0; i < highScores.Entries.Length; ++i)
		{
			HighScoreEntry entry = highScores.Entries[i];
			highScoresUI[i].Set(entry.Name, entry.Score, entry.Highlight);
		}
	}
	
	public void AddHighScoreEntry(string name, int score)
	{
		var newEntry = new HighScoreEntry(name, score, true);
		var orderList = highScores.Entries.ToList();
		
		
		orderList.Add(newEntry);

		// OrderByDescending is stable and the new entry is appended last, so it ranks below any
		// equal score; at a tie for tenth place it is cut off.
		highScores.Entries = orderList
			.OrderByDescending(e => e.Score)
			.Take(10)
			.ToArray()
		;
		
		SaveHighScores();
	}

	public bool ScoreWillGetOnTheBoard(int score)
	{
		var path = Path.Combine(Application.persistentDataPath, highScoresFileName);

		if(File.Exists(path))
		{
			string json = File.ReadAllText(path);
			HighScores tempHighScores = JsonUtility.FromJson<HighScores>(json);

			// A score equal to the tenth one returns false, matching the tie rule in
			// AddHighScoreEntry.
			if(tempHighScores.Entries != null && tempHighScores.Entries.Length > 0 && tempHighScores.Entries[tempHighScores.Entries.Length - 1].Score >= score)
			{
				return false;
			}
		}

		return true;
	}
	
	private void LoadHighScores()
	{
		var path = Path.Combine(Application.persistentDataPath, highScoresFileName);

		if(File.Exists(path))
		{
			string json = File.ReadAllText(path);
			highScores = JsonUtility.FromJson<HighScores>(json);
		}
		else
		{
			highScores = null;
		}
	}

	private void SaveHighScores()
	{
		var json = JsonUtility.ToJson(highScores, true);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, highScoresFileName), json);
	}
}
