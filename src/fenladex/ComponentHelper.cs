/*
 * Adds a component of the original's runtime type to the destination and copies its public
 * instance fields by reflection; inherited fields and properties are not copied.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace fenladex {
	public class ComponentHelper {
		public static T CopyComponent<T>(T original, GameObject destination) where T : Component
		{
			BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.FlattenHierarchy;

			System.Type type = original.GetType();
			Component copy = destination.AddComponent(type);
			System.Reflection.FieldInfo[] fields = type.GetFields(flags); 
			foreach (System.Reflection.FieldInfo field in fields)
			{
				field.SetValue(copy, field.GetValue(original));
			}
			return copy as T;
		}
	}

}
