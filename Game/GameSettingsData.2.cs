using System.Collections.Generic;

public class Phrase
{
	public string language;
	public string id;
	public string phrase;

	public Phrase(string _language, string _id, string _phrase)
	{
		language = _language;
		id = _id;
		phrase = _phrase;
	}
}

public class Objective
{
	public List<GameManager.ControlType> controls;
	public string id;
	public float min_top;
	public float min_bot;
	public float max_top;
	public float max_bot;
	public float wage;
	
	public Objective(string _id, List<GameManager.ControlType> _controls, float _min_bot, float _min_top, float _max_bot, float _max_top, float _wage)
	{
		id = _id;
		controls = _controls;
		min_top = _min_top;
		min_bot = _min_bot;
		max_bot = _max_bot;
		max_top = _max_top;
		wage = _wage;
	}

	public Objective Clone()
	{
		Objective newObjective = new Objective(id, new List<GameManager.ControlType>(), min_bot, min_top, max_bot, max_top, wage);
		if (controls != null)
		{
			foreach (var item in controls)
			{
				newObjective.controls.Add(item);
			}
		}
		return newObjective;
	}
}

public class LevelObjective
{
	public Objective objective;
	public string id;

	private float mWage;
	public float wage
	{
		get
		{
			if (mWage == 0)
			{
				return objective.wage;
			}
			return mWage;
		}
		set
		{
			mWage = value;
		}
	}

	public string[] phraseKeys;

	public LevelObjective(string _id, Objective _objective, float _wage, string[] _phraseKeys)
	{
		id = _id;
		objective = _objective;
		wage = _wage;
		phraseKeys = _phraseKeys;
	}

	public LevelObjective Clone()
	{
		LevelObjective newLevelObjective = new LevelObjective(id, objective.Clone(), wage, (string[])phraseKeys.Clone());
		return newLevelObjective;
	}
}

public class PicPhraseRef
{
	public string phrase_id;
	public List<string> picture_ids = new List<string>();
	public PicPhraseRef(string _phraseID, List<string> _pictureIDs)
	{
		phrase_id = _phraseID;
		picture_ids = new List<string>(_pictureIDs);
	}
}
