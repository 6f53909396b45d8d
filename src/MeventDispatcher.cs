/*
 * Delivers events of one type to every registered listener, synchronously. An event dispatched
 * while another dispatch is running waits until that dispatch is done, unless it is immediate.
 * Listeners may add or remove themselves during a dispatch.
 */
using System.Collections.Generic;

public interface IMeventListener<T> {
	void OnMevent(T mevent);
}

public class MeventDispatcher<T> {
	public static MeventDispatcher<T> Instance { get; } = new MeventDispatcher<T>();

	List<IMeventListener<T>> listeners = new List<IMeventListener<T>>();
	Queue<T> waiting = new Queue<T>();
	bool dispatching;

	public void AddListener(IMeventListener<T> listener) {
		if (!listeners.Contains(listener)) {
			listeners.Add(listener);
		}
	}

	public void RemoveListener(IMeventListener<T> listener) {
		listeners.Remove(listener);
	}

	public void DispatchMevent(T mevent, bool immediate = false) {
		if (dispatching && !immediate) {
			waiting.Enqueue(mevent);
			return;
		}

		bool outer = !dispatching;
		dispatching = true;
		try {
			// A copy, so listeners can change the list; one removed meanwhile is skipped.
			foreach (var listener in listeners.ToArray()) {
				if (listeners.Contains(listener)) {
					listener.OnMevent(mevent);
				}
			}
		} finally {
			dispatching = !outer;
		}

		if (outer) {
			while (waiting.Count > 0) {
				DispatchMevent(waiting.Dequeue());
			}
		}
	}
}
