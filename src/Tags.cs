/*
 * Keeps tag strings in constants, so every lookup uses one spelling.
 */
using UnityEngine;

public class Tags {
	public const string Canvas					= "Canvas";
	public const string GlobalGameObject		= "GlobalGameObject";
	public const string Boat					= "Boat";
}
