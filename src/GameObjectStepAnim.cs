/*
 * Cycles through the Frames objects so only one is active at a time, stepping on unscaled time so
 * it keeps running while the game is paused. Each frame can have its own duration when
 * FrameDurations has as many entries as Frames.
 */
using UnityEngine;

/// <summary>
/// Steps the transition of gameobject animator
/// </summary>
public class GameObjectStepAnim : MonoBehaviour
{
	/// <summary>
	/// The frames.
	/// </summary>
	public GameObject[] Frames;
	/// <summary>
	/// The frame duration.
	/// </summary>
	public float FrameDuration = 1;

	/// <summary>
	/// The FrameDuration array.
	/// </summary>
	public float[] FrameDurations;

	/// <summary>
	/// The frame.
	/// </summary>
	private int frame = 0;
	/// <summary>
	/// The time.
	/// </summary>
	private float time = 0;

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		time += Time.unscaledDeltaTime;
		if (time > FrameDuration)
		{
			time = 0;
			for (int i = 0; i < Frames.Length; i++)
			{
				Frames[i].SetActive( i == frame);
			}

			// The duration picked is for the frame just shown, so frame i stays visible for
			// FrameDurations[i].
			if (FrameDurations.Length == Frames.Length)
				FrameDuration = FrameDurations[frame];
			// Wraps the index, so with three frames the order is 0, 1, 2, 0.
			frame = (frame + 1) % Frames.Length;
		}
	}
}
