/*
 * Plain data for an objective: the allowed control types, minimum and maximum bounds for top and
 * bottom, and a wage.
 */
using System.Collections.Generic;

public class Objective
{
	public List<GameManager.ControlType> controls;
	public string id;
	public float min_top;
	public float min_bot;
	public float max_top;
	public float max_bot;
	public float wage;
	
	/// <summary>
	/// The constructor takes each bottom bound before its top bound, which differs from the field
	/// order, so arguments must follow the parameter list.
	/// </summary>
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
		// Clone builds a fresh control list so edits to the copy never touch the original; a null
		// list becomes an empty one.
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
