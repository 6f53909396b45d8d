/*
 * Marks a bool field to be shown as an Inspector button that calls the named method (no drawer in
 * this build).
 */
using UnityEngine;

public class InspectorButtonAttribute : PropertyAttribute {
	public readonly string MethodName;

	public InspectorButtonAttribute(string methodName) {
		MethodName = methodName;
	}
}
