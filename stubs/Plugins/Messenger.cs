// Stand-in for the Unity wiki's Messenger: named events with listeners of one or two arguments
// (Callback<T>, Callback<T,U> of src/callbacksdefs.cs), called in the order they were added.
using System;
using System.Collections.Generic;

public static class Messenger {
	// One combined delegate per event name; Delegate.Combine keeps the order listeners were added.
	static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
	// Agents broadcast from MobAnimator's worker thread, quests listen from the main thread.
	static readonly object tableLock = new object();

	public static void AddListener<T>(string eventType, Callback<T> handler) {
		Add(eventType, handler);
	}

	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) {
		Add(eventType, handler);
	}

	public static void RemoveListener<T>(string eventType, Callback<T> handler) {
		Remove(eventType, handler);
	}

	public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) {
		Remove(eventType, handler);
	}

	public static void Broadcast<T>(string eventType, T arg1) {
		Callback<T> callback = Get(eventType, typeof(Callback<T>)) as Callback<T>;
		if (callback != null)
			callback(arg1);
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2) {
		Callback<T, U> callback = Get(eventType, typeof(Callback<T, U>)) as Callback<T, U>;
		if (callback != null)
			callback(arg1, arg2);
	}

	static void Add(string eventType, Delegate handler) {
		lock (tableLock) {
			Delegate d;
			eventTable.TryGetValue(eventType, out d);
			Check(eventType, d, handler.GetType());
			eventTable[eventType] = Delegate.Combine(d, handler);
		}
	}

	static void Remove(string eventType, Delegate handler) {
		lock (tableLock) {
			Delegate d;
			if (!eventTable.TryGetValue(eventType, out d))
				return;
			Check(eventType, d, handler.GetType());
			d = Delegate.Remove(d, handler);
			if (d == null)
				eventTable.Remove(eventType);
			else
				eventTable[eventType] = d;
		}
	}

	// The listeners under eventType, or null when there are none.
	static Delegate Get(string eventType, Type callbackType) {
		lock (tableLock) {
			Delegate d;
			if (!eventTable.TryGetValue(eventType, out d))
				return null;
			Check(eventType, d, callbackType);
			return d;
		}
	}

	static void Check(string eventType, Delegate listeners, Type callbackType) {
		if (listeners != null && listeners.GetType() != callbackType)
			throw new InvalidOperationException(string.Format(
				"Messenger: event \"{0}\" has listeners of type {1}, not {2}.",
				eventType, listeners.GetType(), callbackType));
	}
}
