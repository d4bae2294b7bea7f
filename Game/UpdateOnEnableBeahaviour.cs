/*
 * Base behaviour giving subclasses an empty OnDisable they can override.
 */
using UnityEngine;

public class UpdateOnEnableBeahaviour : MonoBehaviour
{
	protected virtual void OnDisable()
	{
	}
}
