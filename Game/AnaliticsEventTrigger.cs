/*
 * Component that logs its configured eventName, without parameters, through AnaliticsManager
 * whenever TriggerEvent runs.
 */
using UnityEngine;

public class AnaliticsEventTrigger : MonoBehaviour
{
	public string eventName;

	public void TriggerEvent()
	{
		AnaliticsManager.Instance.LogEvent(eventName);
	}
}
