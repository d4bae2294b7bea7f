/*
 * Drives a confirmation popup. Setters fill the title, body and two button captions, optionally
 * passing them through Localization, and show a button's icon instead of its caption when given
 * empty text. Setting Lifetime starts a countdown in real time, which Update shows as mm:ss, as
 * whole seconds, or as a sprite fill. At zero the popup closes through onTimeOut, or else through
 * the cancel path. The yes and cancel handlers differ only in whether the popup stack is closed
 * before the callback, after it, or not at all.
 */
using UnityEngine;
using System;

public class ConfirmPopup : Popup
{
	public UILabel lblTitle;
	public UILabel lblText;
	public UILabel timer;
	public UISprite timerSprite;
	public string timerText;
	public TimerType timerType = TimerType.Digital;

	public GameObject buttonCancelIcon;
	public GameObject buttonCancelText;
	public GameObject buttonYesIcon;
	public GameObject buttonYesText;

	private float prevTime;
	private float lifetime;
	private float maxLifetime;

	/// <summary>
	/// Read at the moment a text setter runs, so LocalizeTexts must be set before the title, text
	/// or captions are assigned.
	/// </summary>
	private bool _localizeTexts = true;

	/// <summary>
	/// Setting this also fixes maxLifetime, the denominator of the sprite fill, and resets the
	/// timing baseline so the first Update subtracts only time since this assignment.
	/// </summary>
	public float Lifetime
	{
		get
		{
			return lifetime; 
		}
		set
		{
			lifetime = value;
			maxLifetime = lifetime;
			prevTime = Time.realtimeSinceStartup;
		}
	}

	public string txtYes
	{
		get
		{
			return buttonYesText != null ? buttonYesText.GetComponentInChildren<UILabel>().text : null; 
		}
		set
		{
			if(String.IsNullOrEmpty(value)) 
			{
				if(buttonYesIcon != null)
				{
					buttonYesIcon.SetActive(true);
				}
				if(buttonYesText != null)
				{
					buttonYesText.SetActive(false);
				}
			}
			else 
			{
				if(buttonYesIcon != null)
				{
					buttonYesIcon.SetActive(false);
				}
				if(buttonYesText != null)
				{
					buttonYesText.SetActive(true);
					if(_localizeTexts)
					{
						buttonYesText.GetComponentInChildren<UILabel>().text = Localization.Get(value);
					}
					else 
					{
						buttonYesText.GetComponentInChildren<UILabel>().text = value;
					}
				}
			}
		}
	}

	public string txtCancel
	{
		get
		{
			return buttonCancelText != null ? buttonCancelText.GetComponentInChildren<UILabel>().text : null; 
				}
		set
		{
			if(String.IsNullOrEmpty(value)) 
			{
				if(buttonCancelIcon != null)
				{
					buttonCancelIcon.SetActive(true);
				}
				if(buttonCancelText != null)
				{
					buttonCancelText.SetActive(false);
				}
			}
			else 
			{
				if(buttonCancelIcon != null)
				{
					buttonCancelIcon.SetActive(false);
				}
				if(buttonCancelText != null)
				{
					buttonCancelText.SetActive(true);
					if(_localizeTexts)
					{
						buttonCancelText.GetComponentInChildren<UILabel>().text = Localization.Get(value);
					}
					else
					{
						buttonCancelText.GetComponentInChildren<UILabel>().text = value;
					}
				}
			}
		}
	}

	public string title
	{
		get {return lblTitle != null ? lblTitle.text : null; }
		set
		{
			if(lblTitle != null)
			{
				// Empty text hides the label instead of clearing it, and the label is not
				// re-enabled by a later non-empty value.
				if(String.IsNullOrEmpty(value))
				{
					lblTitle.enabled = false;
				}
				else 
				{
					if(_localizeTexts)
					{
						lblTitle.text = Localization.Get(value);
					}
					else 
					{
						lblTitle.text = value;
					}
				}
			}
		}
	}

	public string text
	{
		get {return lblText != null ? lblText.text : null; }
		set 
		{
			if(lblText != null)
			{
				if(String.IsNullOrEmpty(value))
				{
					lblText.enabled = false;
				}
				else 
				{
					if(_localizeTexts)
					{
						lblText.text = Localization.Get(value);
					}
					else 
					{
						lblText.text = value;
					}
				}
			}
		}
	}

	public bool LocalizeTexts
	{
		get
		{
			return _localizeTexts;
		}
		set
		{
			_localizeTexts = value;
		}
	}

	private void Awake()
	{
		// Nulling both captions in Awake makes each button start out showing its icon until a
		// caption is assigned.
		txtYes = null;
		txtCancel = null;
	}

	private void Start()
	{
		prevTime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		// A lifetime of zero means no countdown, which also stops Update from firing the timeout
		// again once it has expired.
		if(lifetime == 0) return;
		// Uses realtimeSinceStartup, so the countdown keeps running while Time.timeScale is zero;
		// the clamp stops a long frame from pushing it below zero.
		lifetime -= Time.realtimeSinceStartup - prevTime;
		lifetime = Mathf.Clamp(lifetime, 0, int.MaxValue);
		if(timerType == TimerType.Digital && timer != null)
		{
			// For example, 75.4 seconds gives Minutes 1 and Seconds 15, shown as 01:15; whole
			// hours are dropped because TimeSpan.Minutes wraps at 60.
			TimeSpan t = TimeSpan.FromSeconds(lifetime);
			string answer = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
			// timerText is a format string whose {0} receives the formatted time.
			if(!string.IsNullOrEmpty(timerText))
			{
				timer.text = string.Format(timerText, answer);
			}
			else 
			{
				timer.text = answer;
			}
		}
		else if(timerType == TimerType.Long && timer != null)
		{
			// The cast truncates, so 4.9 seconds left shows as 04.
			string answer = String.Format("{0:D2}", (int)lifetime);
			if(!string.IsNullOrEmpty(timerText))
			{
				timer.text = string.Format(timerText, answer);
			}
			else 
			{
				timer.text = answer;
			}
			if(timerSprite != null)
			{
				// The fill falls from 1 to 0 as lifetime runs down, e.g. 3 of 10 seconds left
				// gives 0.3.
				timerSprite.GetComponent<UISprite>().fillAmount = lifetime / maxLifetime;
			}
		}
		else 
		{
			// Reached for other timer types and also when the timer label is missing, so the
			// sprite fill still updates.
			if(timerSprite != null)
			{
				timerSprite.GetComponent<UISprite>().fillAmount = lifetime / maxLifetime;
			}
		}
		if(lifetime <= 0)
		{
			// A timeout callback takes priority; without one, expiry acts like pressing cancel.
			// With neither, the popup stays open and the countdown simply stops.
			if(onTimeOut != null)
			{
				OnTimeOut();
			}
			else if(onCancel != null)
			{
				SM_OnCancel();
			}
			return;
		}
		// Skipped on the expiring frame; on every other frame it keeps the next subtraction to one
		// frame's elapsed time.
		prevTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Only reached from Update after it has checked onTimeOut for null.
	/// </summary>
	private void OnTimeOut()
	{
		PopupStack.Instance.ClosePopup();
		onTimeOut();
	}

	/// <summary>
	/// Closes the stack's current popup before onChoice1 runs, whereas SM_OnYesCloseAfterCallback
	/// closes after it and SM_OnYesWithoutClose never closes.
	/// </summary>
	public void SM_OnYes()
	{
		PopupStack.Instance.ClosePopup();
		if(onChoice1 != null)
		{
			onChoice1();
		}
	}

	private void SM_OnYesCloseAfterCallback()
	{
		if(onChoice1 != null)
		{
			onChoice1();
		}
		PopupStack.Instance.ClosePopup();
	}

	public void SM_OnYesWithoutClose()
	{
		if(onChoice1 != null)
		{
			onChoice1();
		}
	}

	/// <summary>
	/// Same ordering as SM_OnYes: close first, then onCancel.
	/// </summary>
	public void SM_OnCancel()
	{
		PopupStack.Instance.ClosePopup();
		if(onCancel != null)
		{
			onCancel();
		}
	}

	private void SM_OnCancelCloseAfterCallback()
	{
		if(onCancel != null)
		{
			onCancel();
		}
		PopupStack.Instance.ClosePopup();
	}
}
