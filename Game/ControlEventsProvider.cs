using UnityEngine;
using System.Collections;

public class ControlEventsProvider: MonoBehaviour {
	public delegate void OnTapNotification(int count);

	public delegate void OnSwipeNotification();

	public delegate void OnHoldNotification(float holdTime);

	public delegate void OnPressNotification(bool isDown);

	public delegate void OnAnyActionNotification();

	public static OnTapNotification onTap;

	public static OnHoldNotification onHold;
	
	public static OnPressNotification onPress;

	public static OnSwipeNotification onSwipe;

	public static OnAnyActionNotification onAnyAction;
	
	#region delegate methods
	
	private IEnumerator _holdCoroutine;

	public static float continuousTapThreshold {
		get {
			return Singleton<GameSettings>.Instance.continuousTapThreshold;
	    }
	}
	
    private float swipeThreshold {
        get 
        {
            return Singleton<GameSettings>.Instance.swipeThreshold;
        }
    }
    
	private int tapCount;
	private bool _canTriggerSwipe;
	private float clickTime;
	public void Reset()
	{
		if(_holdCoroutine != null) StopCoroutine(_holdCoroutine);

		_holdCoroutine = null;
		tapCount = 0;
		clickTime = 0;
		_canTriggerSwipe = false;
	}

	void OnDragStart()
	{
		_canTriggerSwipe = true;
		
	}
	// called by NGUI, everytime this component is dragged
	// because there is no proper OnDragEnd, we simply check for total distance on each Drag()
	// why not OnDragEnd? because sometimes when multitouch is used, OnDragEnd is not called!
	void OnDrag(Vector2 delta)
	{
		
		if(_holdCoroutine != null) StopCoroutine(_holdCoroutine);
		
		if(_canTriggerSwipe && UICamera.currentTouch.totalDelta.sqrMagnitude >= swipeThreshold)
		{
			_canTriggerSwipe = false;
			if(onSwipe != null)	onSwipe();
		}
	}

	void OnClick()
	{
		float now = RealTime.time;
		if ((clickTime + continuousTapThreshold) > now) 
		{
			tapCount++;
		} 
		else 
		{
			tapCount = 0;
		}
		clickTime = RealTime.time;

		if(onTap != null)	onTap(tapCount + 1);
	}

	void OnPress(bool isDown)
	{

		// always stop the coroutine so there is not any dandling coroutine
		if(_holdCoroutine != null) StopCoroutine(_holdCoroutine);
		
		if(onPress != null)	onPress(isDown);
				
		// we start the coroutine when presses down
		if(isDown) 
		{
			_holdCoroutine = HoldCoroutine();
			StartCoroutine(_holdCoroutine);
		}
	}
	
	IEnumerator HoldCoroutine()
	{
		float holdStartTime = RealTime.time;
		while(true)
		{
			if(onHold != null)	onHold(RealTime.time - holdStartTime);
			yield return null;
		}
	}
	
	
	#endregion
}
