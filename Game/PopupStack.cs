/*
 * Stack of open popups under this object. The top one is closed by its buttons, or by the back
 * button when it is free to close. Messages open the message popup, purchases the blocker.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupStack : MonoBehaviour
{
	public static PopupStack Instance { get; private set; }

	public static bool popupsOpen
	{
		get { return Instance != null && Instance.popups.Count > 0; }
	}

	public GameObject sharePopup;
	public GameObject messagePopup;
	public GameObject blockerPopup;
	public float effectDuration = 0.2f;

	/// <summary>
	/// Kept in order from bottom to top; the last entry is the popup that Pop and ClosePopupManual
	/// act on.
	/// </summary>
	private List<Popup> popups = new List<Popup>();
	/// <summary>
	/// The open blocker, so that ShowBlocker opens at most one and HideBlocker can pull it out from
	/// anywhere in the stack.
	/// </summary>
	private Popup blocker;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		// Added on enable and removed on disable, so a disabled or destroyed stack leaves no entry
		// behind in Messenger.
		Messenger.AddListener<string, int>("ShowMessage", OnShowMessage);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<string, int>("ShowMessage", OnShowMessage);
	}

	private void OnShowMessage(string message, int errorCode)
	{
		ShowMessage(message);
	}

	public void OpenPopup(GameObject popup)
	{
		Popup p = popup.GetComponent<Popup>();
		popups.Add(p);
		popup.SetActive(true);
		p.Show();
	}

	public void OpenPopupWithEffectBuble(GameObject popup)
	{
		// Scale starts at zero so the tween grows the popup to full size over effectDuration.
		popup.transform.localScale = Vector3.zero;
		OpenPopup(popup);
		TweenScale.Begin(popup, effectDuration, Vector3.one);
	}

	public void ClosePopup()
	{
		Remove(Pop());
	}

	public void ClosePopupWithEfect()
	{
		Popup popup = Pop();
		if (popup == null) return;
		// Pop has already taken the popup off the list, so a second close during the shrink acts
		// on the next popup down; this one is destroyed or deactivated only when the one-shot
		// finish handler runs.
		EventDelegate.Add(TweenScale.Begin(popup.gameObject, effectDuration, Vector3.zero).onFinished, delegate { Remove(popup); }, true);
	}

	public void ClosePopupManual()
	{
		// Only the top popup is checked; if it is not freeToClose, nothing closes, even when lower
		// popups are.
		if (popups.Count > 0 && popups[popups.Count - 1].freeToClose)
		{
			popups[popups.Count - 1].SM_ClosePopup();
		}
	}

	public void ShowMessage(string message)
	{
		// Each message adds a new copy of the template under this object, so several messages
		// stack instead of replacing one another.
		ConfirmPopup popup = NGUITools.AddChild(gameObject, messagePopup).GetComponent<ConfirmPopup>();
		popup.LocalizeTexts = false;
		popup.text = message;
		OpenPopup(popup.gameObject);
	}

	public void ShowBlocker()
	{
		if (blocker != null) return;
		blocker = NGUITools.AddChild(gameObject, blockerPopup).GetComponent<BlockerPopup>();
		OpenPopup(blocker.gameObject);
	}

	public void HideBlocker()
	{
		if (blocker != null)
		{
			// The blocker may not be on top, so it is removed by reference instead of through Pop.
			popups.Remove(blocker);
			blocker.Hide();
			Remove(blocker);
		}
		// Broadcast even when no blocker was open.
		Messenger.Broadcast("HideBlocker");
	}

	private Popup Pop()
	{
		if (popups.Count == 0) return null;
		Popup popup = popups[popups.Count - 1];
		popups.RemoveAt(popups.Count - 1);
		popup.Hide();
		return popup;
	}

	private void Remove(Popup popup)
	{
		if (popup == null) return;
		// Clearing the field lets ShowBlocker open a new blocker after this one closes by any
		// path.
		if (popup == blocker) blocker = null;
		// Indestructible popups are only deactivated, so the same object can be opened again; all
		// others are destroyed.
		if (popup.indestructible)
		{
			popup.gameObject.SetActive(false);
		}
		else
		{
			Destroy(popup.gameObject);
		}
	}
}
