// Stand-in for the NGUI toolkit: touch input (UICamera with the host's gestures), event trigger, button.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public float touchDragThreshold = 40f;

	public class MouseOrTouch
	{
		public Vector2 delta;
		public Vector2 totalDelta;
	}

	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public static VectorDelegate onDrag;
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	// Host side: the gestures a player makes on an object. An object that is not active in the
	// hierarchy cannot be touched, so nothing happens.
	public static void Tap(GameObject go)
	{
		if (!Touchable(go)) return;
		Press(go, true);
		EngineHost.Step();
		Press(go, false);
		go.SendMessage("OnClick");
	}

	public static void Press(GameObject go, bool down)
	{
		if (down && !Touchable(go)) return;
		if (down) currentTouch = new MouseOrTouch();
		go.SendMessage("OnPress", down);
	}

	public static void Hold(GameObject go, float seconds)
	{
		if (!Touchable(go)) return;
		Press(go, true);
		EngineHost.Run(seconds);
		Press(go, false);
	}

	public static void Swipe(GameObject go, Vector2 delta) { Drag(go, delta); }

	public static void Drag(GameObject go, Vector2 delta)
	{
		if (!Touchable(go)) return;
		Press(go, true);
		EngineHost.Step();
		go.SendMessage("OnDragStart");
		currentTouch.delta = delta;
		currentTouch.totalDelta = delta;
		go.SendMessage("OnDrag", delta);
		if (onDrag != null) onDrag(go, delta);
		EngineHost.Step();
		go.SendMessage("OnDragEnd");
		Press(go, false);
	}

	static bool Touchable(GameObject go) { return go != null && go.activeInHierarchy; }
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDragStart = new List<EventDelegate>();
	public List<EventDelegate> onDrag = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();

	void OnPress(bool down) { EventDelegate.Execute(down ? onPress : onRelease); }
	void OnClick() { EventDelegate.Execute(onClick); }
	void OnDragStart() { EventDelegate.Execute(onDragStart); }
	void OnDrag(Vector2 delta) { EventDelegate.Execute(onDrag); }
	void OnDragEnd() { EventDelegate.Execute(onDragEnd); }
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>
	/// Runs onClick with no isEnabled check and without setting UIButton.current, unlike NGUI,
	/// whose button ignores clicks while disabled.
	/// </summary>
	void OnClick() { EventDelegate.Execute(onClick); }
}
