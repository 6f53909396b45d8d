/*
 * Swaps the sprite of the Image on the same object through Frames on unscaled time, so it runs
 * while the game is paused. AutoPlay turns automatic stepping off, and SetFrame shows a chosen
 * frame directly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Allows you to change a image sprite over time.
/// </summary>
public class ImageStepAnim : MonoBehaviour
{
	/// <summary>
	/// The frames. Use a sprite and generate them from that
	/// </summary>
	public Sprite[] Frames;
	/// <summary>
	/// Duration between each frame
	/// </summary>
	public float FrameDuration = 1;

	public bool AutoPlay = true;

	/// <summary>
	/// The frame.
	/// </summary>
	private int frame = 0;
	/// <summary>
	/// The time.
	/// </summary>
	private float time = 0;

	/// <summary>
	/// The image component on this gameobject.
	/// </summary>
	private Image img;

	/// <summary>
	/// Caches the image component.
	/// </summary>
	void Start(){
		img = GetComponent<Image>();
	}

	/// <summary>
	/// Looks up the Image itself in case Start has not run yet; the index must lie within Frames.
	/// </summary>
	public void SetFrame(int frame)
	{
		if(img == null)
			img = GetComponent<Image>();
		// Storing the index means autoplay shows this frame again at its next step, then continues
		// from the following one.
		this.frame = frame;
		img.sprite = Frames[frame];
	}
	/// <summary>
	/// Update the image based on the animation.
	/// </summary>
	void Update()
	{
		time += Time.unscaledDeltaTime;
		if (AutoPlay && time > FrameDuration)
		{
			time = 0;
			img.sprite = Frames[frame];
			frame = (frame + 1) % Frames.Length;
		}
	}
}
