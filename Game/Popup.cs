/*
 * Base class for popups. It holds flags read elsewhere and the callbacks a popup can fire, and
 * provides button handlers that invoke them. The choice, show and hide callbacks sit behind
 * virtual properties that subclasses may override, while onCancel and onTimeOut are plain fields.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// UI Popup class
/// </summary>
public class Popup : MonoBehaviour
{
	public bool freeToClose;
	public bool stopBubble;
	public bool indestructible;
	public bool useEffectClose;
	public Callback onCancel;
	public Callback onTimeOut;
	public bool isBubbling = true;
	public bool useSimpleShader = true;
	private Callback choice1;
	private Callback choice2;
	private Callback show;
	private Callback hide;

	virtual public Callback onChoice1
	{
		get
		{
			return choice1;
		}
		set
		{
			choice1 = value;
		}
	}

	virtual public Callback onChoice2
	{
		get
		{
			return choice2;
		}
		set
		{
			choice2 = value;
		}
	}

	virtual public Callback onShow
	{
		get
		{
			return show;
		}
		set
		{
			show = value;
		}
	}

	virtual public Callback onHide
	{
		get
		{
			return hide;
		}
		set
		{
			hide = value;
		}
	}

	/// <summary>
	/// Closes through the popup stack, with the effect when useEffectClose is set, and only then
	/// runs onCancel.
	/// </summary>
	public void SM_ClosePopup()
	{
		if(useEffectClose)
		{
			PopupStack.Instance.ClosePopupWithEfect();
		}
		else 
		{
			PopupStack.Instance.ClosePopup();
		}
		if(onCancel != null)
		{
			onCancel();
		}
	}

	public void SM_Choice1()
	{
		if(onChoice1 != null)
		{
			onChoice1();
		}
	}

	public void SM_Choice2()
	{
		if(onChoice2 != null)
		{
			onChoice2();
		}
	}

	public void Show()
	{
		if(onShow != null)
		{
			onShow();
		}
	}

	public void Hide()
	{
		if(onHide != null)
		{
			onHide();
		}
	}
}
