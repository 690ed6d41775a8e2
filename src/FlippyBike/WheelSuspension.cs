/*
 * Once allSet is true, each frame casts a ray down from the wheel collider's world-space center,
 * reaching suspension distance plus radius. It puts this visual one radius above the hit point, or
 * just 5% of the suspension distance below the center when nothing is hit.
 */
using UnityEngine;

namespace FlippyBike
{
	public class WheelSuspension : MonoBehaviour
	{

		public WheelCollider wheelC;
		private Vector3 wheelCCenter;
		private RaycastHit hit;
		public bool allSet = false;

		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			if (allSet)
			{
				wheelCCenter = wheelC.transform.TransformPoint(wheelC.center);

				if (Physics.Raycast(wheelCCenter, -wheelC.transform.up, out hit, wheelC.suspensionDistance + wheelC.radius))
				{
					transform.position = hit.point + (wheelC.transform.up * wheelC.radius);
				}
				else
				{
					transform.position = wheelCCenter - (wheelC.transform.up * wheelC.suspensionDistance * 0.05f);
				}
			}
		}
	}
}
