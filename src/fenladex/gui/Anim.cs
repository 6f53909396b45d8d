/*
 * The base of GUI in/out animations. StartAnim plays In after Delay or Out after DelayOut (both in
 * unscaled seconds, so it runs while the game is paused); a new call replaces a running one. An
 * Anim plays In by itself on Start unless it was started before.
 */
using DG.Tweening;
using UnityEngine;

namespace fenladex.gui
{
	public abstract class Anim : MonoBehaviour
	{
		public enum InOut
		{
			In,
			Out,
		}

		public float Delay;
		public float DelayOut;

		protected Tween tween;

		bool started;
		bool waiting;
		InOut pending;
		float waitLeft;

		protected void Start()
		{
			if (!started)
			{
				StartAnim(InOut.In);
			}
		}

		public void StartAnim(InOut inOut)
		{
			started = true;
			if (tween != null)
			{
				tween.Kill();
				tween = null;
			}
			pending = inOut;
			waitLeft = inOut == InOut.In ? Delay : DelayOut;
			waiting = true;
			if (waitLeft <= 0)
			{
				waiting = false;
				Play(inOut);
			}
		}

		protected void Update()
		{
			if (!waiting)
			{
				return;
			}
			waitLeft -= Time.unscaledDeltaTime;
			if (waitLeft <= 0)
			{
				waiting = false;
				Play(pending);
			}
		}

		/// <summary>
		/// Starts the animation itself, keeping its tween in tween.
		/// </summary>
		protected abstract void Play(InOut inOut);
	}
}
