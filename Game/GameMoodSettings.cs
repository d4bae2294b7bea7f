/*
 * Pairs a score threshold with the phrase-key lists it assigns to named settings fields;
 * GameSettings picks the first entry whose threshold the fail score reaches.
 */
using System.Collections.Generic;

public class GameMoodSettings
{
	public class MoodPhrase
	{
		public string ID;
		public string[] phraseID;

		public MoodPhrase(string _id, string[] _phraseID)
		{
			ID = _id;
			phraseID = _phraseID;
		}
	}

	public int breakPointScore;
	public List<MoodPhrase> phrases = new List<MoodPhrase>();

	public GameMoodSettings(int _breakPoint, List<MoodPhrase> _phrases)
	{
		breakPointScore = _breakPoint;
		phrases = new List<MoodPhrase>(_phrases);
	}
}
