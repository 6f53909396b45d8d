/*
 * A per-axis PID controller for Vector3 errors. Each GetOutput call weights the current error by
 * Kp, the summed error over time by Ki and the error's rate of change by Kd. The sum and the
 * previous error persist between calls, so one instance should track one error signal, called once
 * per step.
 */
using System;
using System.Linq;
using UnityEngine;

namespace fenladex
{
	[Serializable]
	public class PIDVec3
	{
		/// <summary>
		/// AMount of correction proportional to error
		/// </summary>
		public float Kp = 10;
		/// <summary>
		/// Amount of correction proportional to accumulation of erro
		/// </summary>
		public float Ki = 0;
		/// <summary>
		/// Amount of correction proportional to rate of change of error
		/// </summary>
		public float Kd = 0.1f;

		/// <summary>
		/// the proportianal component reacts to current error
		/// </summary>
		private Vector3 P;
		/// <summary>
		/// the integral component sums errors from the past
		/// </summary>
		private Vector3 I;

		/// <summary>
		/// The derivative component reacts to error rate of change
		/// </summary>
		private Vector3 D;

		/// <summary>
		/// The error from the previous frame
		/// </summary>
		private Vector3 prevError = new Vector3();

		public PIDVec3()
		{

		}

		public PIDVec3(float kp, float ki, float kd)
		{
			Kp = kp;
			Ki = ki;
			Kd = kd;
		}

		/// <summary>
		/// Gets the output.
		/// </summary>
		/// <returns>The output.</returns>
		/// <param name="currentError">Current error.</param>
		public Vector3 GetOutput(Vector3 currentError, float deltaTime)
		{
			//Compute PID components
			P = currentError;
			I += P * deltaTime;
			// deltaTime must be non-zero. On the first call prevError is zero, so an error of 1 at
			// 0.02 s gives D = 50.
			D = (P - prevError) / deltaTime;

			//retain for the next iteration
			prevError = currentError;

			return new Vector3(){
				x = (P.x * Kp) + (I.x * Ki) + (D.x * Kd),
				y = (P.y * Kp) + (I.y * Ki) + (D.y * Kd),
				z = (P.z * Kp) + (I.z * Ki) + (D.z * Kd)
			};
		}
	}
}
