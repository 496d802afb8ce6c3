using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Assets.BelnoFen.Scripts.Models.Enemies.Bosses.E4BOSS_Head
{
    public class SwampWave : MonoBehaviour
    {
		public float Distance;
		public float StartDelay;
		float movingStartTime;
		Vector3 startPosition;
		Vector3 targetPosition;
		/// <summary>
		/// At 0.5, t sweeps 0 to 1 in two seconds, so one full rise-and-sink cycle takes four
		/// seconds.
		/// </summary>
		float speed = 0.5f;
		void OnEnable()
        {
			// Local positions, so the wave moves with its container.
			startPosition = transform.localPosition;
			// The two-argument constructor sets z to 0.
			targetPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + Distance);
			StartCoroutine(WaveDelay());
		}
		void OnDisable()
		{
			// Back to the base, so the next OnEnable starts from it and not from a raised position.
			transform.localPosition = startPosition;
		}
		IEnumerator WaveDelay()
		{
			yield return new WaitForSeconds(StartDelay);
			StartCoroutine(Wave());
		}
		IEnumerator Wave()
		{
			movingStartTime = Time.time;
			while (true)
			{
				yield return new WaitForEndOfFrame();
				var t = Mathf.PingPong((movingStartTime - Time.time) * speed, 1);
				Vector3 currentPosition = Vector3.Lerp(startPosition, targetPosition, t);
				transform.localPosition = currentPosition;
			}
		}
	}
}
