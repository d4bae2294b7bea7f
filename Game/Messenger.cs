/*
 * Global event bus keyed by event name. Each name maps to one multicast delegate that listeners
 * are combined into or removed from. A broadcast calls each listener through the cast that matches
 * its argument count, so broadcasting with different argument types from the ones a listener
 * registered with throws InvalidCastException. Listeners whose target is a destroyed Unity object
 * are pruned while a broadcast collects them.
 */
using System;
using System.Collections.Generic;

public static class Messenger
{
	private static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }

	public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }

	public static void Broadcast(string eventType)
	{
		foreach (Delegate d in Listeners(eventType)) ((Callback)d)();
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		foreach (Delegate d in Listeners(eventType)) ((Callback<T>)d)(arg1);
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		foreach (Delegate d in Listeners(eventType)) ((Callback<T, U>)d)(arg1, arg2);
	}

	private static void Add(string eventType, Delegate handler)
	{
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		// Delegate.Combine with a null first argument returns the handler itself, so the first
		// listener needs no special case; adding the same handler twice makes it run twice per
		// broadcast.
		eventTable[eventType] = Delegate.Combine(d, handler);
	}

	private static void Remove(string eventType, Delegate handler)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d)) return;
		d = Delegate.Remove(d, handler);
		// A name with no listeners left is dropped from the table, so later broadcasts and
		// removals find nothing for it.
		if (d == null) eventTable.Remove(eventType);
		else eventTable[eventType] = d;
	}

	// A copy, so listeners may add or remove listeners during a broadcast. Listeners of destroyed
	// objects (a world torn down without removing them) are dropped.
	private static List<Delegate> Listeners(string eventType)
	{
		List<Delegate> list = new List<Delegate>();
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d)) return list;
		foreach (Delegate one in d.GetInvocationList())
		{
			UnityEngine.Object target = one.Target as UnityEngine.Object;
			// Static and plain C# listeners have a Target that is not a Unity object and are
			// always kept; only Unity objects whose overloaded == reports them destroyed are
			// removed.
			if (one.Target is UnityEngine.Object && target == null) Remove(eventType, one);
			else list.Add(one);
		}
		return list;
	}
}
