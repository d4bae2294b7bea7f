/// <summary>
/// Pairs an Objective with an id and phrase keys. A wage left at 0 falls back to the objective's
/// own wage, and Clone copies both the objective and the key array.
/// </summary>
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
		return new LevelObjective(id, objective.Clone(), wage, (string[])phraseKeys.Clone());
	}
}
