/*
 * Handles one wheel trigger's contacts for the PlayerMove in its parents. Ground contacts mark the
 * wheel placed, and revive points are reported to the gameplay manager. Landing on a jump from the
 * air kills the player when pitch is between 24 and 280 degrees. Otherwise it cuts vertical
 * velocity to a fifth and sets gravity to -65, or, when Lost_Check is set, schedules a check on
 * the adjacent wheel.
 */
using UnityEngine;
using FlippyBike;

public class WheelTest : MonoBehaviour
{

	PlayerMove move;

	public bool Calculate_Angle;
	/// <summary>
	/// Default used by FixDrag when no jump landing has stored the body's actual drag.
	/// </summary>
	private float OriginalDrag = 0.8f;
	public WheelTest AdjacentWheel;


	public bool IsPlaced = false;

	public bool Lost_Check = false;

	public GameObject HitObject;

	void Awake()
	{
		move = GetComponentInParent<PlayerMove>();
	}

	void OnTriggerEnter(Collider col)
	{

		if (col.transform.CompareTag("Jump"))
		{
			move.spins = 0;
			move.StartDetection = false;
			if (!move.isGrounded && move.cameFromAir)
			{
				#region OldImplementation
				// eulerAngles.x lies in 0–360, so 24 to 280 excludes only small nose-down pitches
				// and wrapped values above 280.
				if (move.transform.eulerAngles.x > 24f && move.transform.eulerAngles.x < 280f)
				{
					Debug.LogError("Die at: " + move.transform.eulerAngles.x.ToString());
					move.OnDeath();
					return;
				}

				#endregion
				HitObject = col.gameObject;

				if (!Lost_Check)
				{
					IsPlaced = true;
					move.spins = 0;
					OriginalDrag = move.rb.drag;

					Vector3 realvel = move.rb.velocity;
					move.rb.velocity = new Vector3(realvel.x, realvel.y / 5f, realvel.z);
					// Gravity is global and stays at -65 until FixDrag restores -9.81 and the
					// stored drag.
					Physics.gravity = new Vector3(0, -65.0F, 0);



				}
				else
				{
					// The check is queued only once and runs 0.25 s later, giving the adjacent
					// wheel time to touch down.
					if (!IsInvoking("CheckNext"))
						Invoke("CheckNext", .25f);
				}

			}

		}

		if (col.CompareTag("RevivePoint"))
		{
			GameBase.GamePlayManager.instance.RevivePoint = col.transform.gameObject;
		}

		if (col.CompareTag("Ground"))
		{
			IsPlaced = true;
		}
	}

	void CheckNext()
	{
		if (AdjacentWheel != null)
		{
			if (!AdjacentWheel.IsPlaced)
			{
				Debug.LogError("1 Wheel Death Event");

				// The dot product of the two up vectors is 1 when aligned, 0 at right angles and
				// -1 when upside down.
				var dp = Vector3.Dot(move.transform.up, HitObject.transform.up);
				Debug.LogError("DP " + dp);

			}
		}




	}



	void FixDrag()
	{
		Physics.gravity = new Vector3(0, -9.81F, 0);
		move.rb.drag = OriginalDrag;

	}

}
