/*
 * Tags a GameObject with a popup kind, which is Unknown unless set to Crash.
 */
using UnityEngine;

public class PopupIdentifier : MonoBehaviour 
{
	public enum PopupType
	{
		Unknown,
		Crash
	}

	public PopupType popupType = PopupType.Unknown;
}
