/*
 * Slides the object along one axis: In moves it from its rest position plus From (canvas units)
 * to the rest position, Out moves it back. The object stays active either way.
 */
using DG.Tweening;
using UnityEngine;

namespace fenladex.gui
{
	public class SlideInOut : Anim
	{
		public enum Axis
		{
			Horizontal,
			Vertical,
		}

		public Axis SlideAxis = Axis.Horizontal;
		public float From = 600;
		public float Duration = 0.5f;
		public Ease EaseIn = Ease.OutCubic;

		Vector3 restPos;
		bool hasRestPos;

		Vector3 OutPos
		{
			get { return restPos + (SlideAxis == Axis.Horizontal ? new Vector3(From, 0, 0) : new Vector3(0, From, 0)); }
		}

		protected override void Play(InOut inOut)
		{
			// Read at the first play, after the creator has placed the object.
			if (!hasRestPos)
			{
				restPos = transform.localPosition;
				hasRestPos = true;
			}
			if (inOut == InOut.In)
			{
				transform.localPosition = OutPos;
				tween = transform.DOLocalMove(restPos, Duration).SetEase(EaseIn);
			}
			else
			{
				tween = transform.DOLocalMove(OutPos, Duration).SetEase(Ease.InCubic);
			}
		}
	}
}
