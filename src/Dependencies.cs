/*
 * A registry of services, one instance per type: Set registers it (a later Set replaces it) and Get
 * finds it again from anywhere. A registered object that has been destroyed counts as missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Dependencies {
	static Dictionary<Type, object> instances = new Dictionary<Type, object>();

	public static void Set<T>(T instance) {
		instances[typeof(T)] = instance;
	}

	public static T Get<T>(bool warnIfMissing = true) where T : class {
		if (Has<T>()) {
			return (T)instances[typeof(T)];
		}
		if (warnIfMissing) {
			Debug.LogWarning("Dependencies: no " + typeof(T).Name + " is set");
		}
		return null;
	}

	public static bool Has<T>() {
		object instance;
		if (!instances.TryGetValue(typeof(T), out instance)) {
			return false;
		}
		// A Unity object compares equal to null once it is destroyed.
		var unityObject = instance as UnityEngine.Object;
		return unityObject is null ? instance != null : unityObject != null;
	}
}
