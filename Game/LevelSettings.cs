/*
 * Pairs a score threshold with that level's objectives; the constructor copies the given list.
 */
using System.Collections.Generic;

public class LevelSettings
{
	public int breakPointScore;
	public List<LevelObjective> objectives = new List<LevelObjective>();

	public LevelSettings(int _breakPointScore, List<LevelObjective> _objectives)
	{
		breakPointScore = _breakPointScore;
		objectives = new List<LevelObjective>(_objectives);
	}
}
