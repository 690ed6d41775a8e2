/*
 * Lays out panels under this content object and, in each physics step, scales every panel by its
 * distance from the content position. It also eases the content toward the nearest panel when no
 * drag is active and horizontal velocity is 400 or less. InitCarousel must run before FixedUpdate,
 * since it sets contentRect and the snap position arrays. Scrolling sets the drag flag that
 * FixedUpdate reads.
 */
using UnityEngine;
using UnityEngine.UI;

///This script controls snapping behavior, size and position of child objects(panels) of the content object(ScrollSnap)

public class SnapScrolling : MonoBehaviour
{

	[Range(1, 50)]
	[Header("Controllers")] // will add a header title in inspector above the first field

	public int panCount;
	[Range(0, 500)]
	public int panOffset;
	[Range(0, 20)]
	public float snapSpeed;
	[Range(0, 10)]
	public float scaleOffset;
	[Range(1, 20)]
	public float scaleSpeed;

	[Header("Other Objects")]
	public GameObject panPrefab;
	public GameObject[] PreDefinedPrefabs;
	public ScrollRect scrollRect;

	public GameObject[] instPans;
	private Vector2[] pansPos;
	private Vector3[] pansScale;

	private RectTransform contentRect;
	private Vector2 contentVector;
	[SerializeField]
	private int selectedPanID;
	private bool isScrolling;

	public int Selecteditem
	{
		get
		{
			return selectedPanID;
		}
	}

	/// <summary>
	/// With panPrefab set, panCount copies are placed left to right. Otherwise each predefined
	/// prefab is instantiated and spaced by its own width. Each panel sits at the previous panel's
	/// x plus a width plus panOffset: width 400 and offset 100 put panel 1 at x 500. pansPos stores
	/// the negated position, so pansPos[1].x is -500, the content offset that centers that panel,
	/// and entry 0 stays zero.
	/// </summary>
	public void InitCarousel()
	{
		contentRect = GetComponent<RectTransform>();
		instPans = new GameObject[panCount];
		pansPos = new Vector2[panCount];
		pansScale = new Vector3[panCount];
		if (panPrefab != null)
		{
			for (int inst = 0; inst < panCount; inst++)
			{
				instPans[inst] = Instantiate(panPrefab, transform, false);
				if (inst == 0)
					continue;
				instPans[inst].transform.localPosition = new Vector2(instPans[inst - 1].transform.localPosition.x + panPrefab.GetComponent<RectTransform>().sizeDelta.x + panOffset, instPans[inst].transform.localPosition.y);
				pansPos[inst] = -instPans[inst].transform.localPosition;
			}

		}



		else
		{



			// The arrays are resized to the prefab count, replacing the panCount-sized ones made
			// above.
			instPans = new GameObject[PreDefinedPrefabs.Length];
			pansPos = new Vector2[PreDefinedPrefabs.Length];
			pansScale = new Vector3[PreDefinedPrefabs.Length];
			for (int inst = 0; inst < PreDefinedPrefabs.Length; inst++)
			{
				instPans[inst] = Instantiate(PreDefinedPrefabs[inst], transform, false);
				if (inst == 0)
					continue;
				instPans[inst].transform.localPosition = new Vector2(instPans[inst - 1].transform.localPosition.x + PreDefinedPrefabs[inst].GetComponent<RectTransform>().sizeDelta.x + panOffset, instPans[inst].transform.localPosition.y);
				pansPos[inst] = -instPans[inst].transform.localPosition;
			}


		}
	}

	private void FixedUpdate()
	{
		// Content pushed past the first or last snap position while no drag is active loses
		// inertia, so it does not keep gliding away.
		if (contentRect.anchoredPosition.x >= pansPos[0].x && !isScrolling || contentRect.anchoredPosition.x <= pansPos[pansPos.Length - 1].x && !isScrolling)
		{
			scrollRect.inertia = false;
		}

		// The loop keeps the smallest distance, so selectedPanID ends as the panel whose snap
		// position is closest to the content.
		float nearestPos = float.MaxValue;
		for (int i = 0; i < instPans.Length; i++)
		{
			float distance = Mathf.Abs(contentRect.anchoredPosition.x - pansPos[i].x);
			if (distance < nearestPos)
			{
				nearestPos = distance;
				selectedPanID = i;
			}
			// Target scale is scaleOffset times panOffset over distance, clamped to 0.5–1. With
			// panOffset 100 and scaleOffset 1, a distance of 200 gives 0.5; adding 0.3 keeps
			// panels between 0.8 and 1.3. At distance 0 the division gives infinity, which clamps
			// to 1.
			float scale = Mathf.Clamp(1 / (distance / panOffset) * scaleOffset, 0.5f, 1f);
			pansScale[i].x = Mathf.SmoothStep(instPans[i].transform.localScale.x, scale + 0.3f, scaleSpeed * Time.fixedDeltaTime);
			pansScale[i].y = Mathf.SmoothStep(instPans[i].transform.localScale.y, scale + 0.3f, scaleSpeed * Time.fixedDeltaTime);
			pansScale[i].z = Mathf.SmoothStep(instPans[i].transform.localScale.y, scale + 0.3f, scaleSpeed * Time.fixedDeltaTime);
			instPans[i].transform.localScale = pansScale[i];
		}
		float scrollVelocity = Mathf.Abs(scrollRect.velocity.x);
		if (scrollVelocity < 400 && !isScrolling) scrollRect.inertia = false;
		// No snapping during a drag or a flick faster than 400, so the ScrollRect's own motion is
		// not overridden.
		if (isScrolling || scrollVelocity > 400) return;
		// SmoothStep with t = snapSpeed × fixed delta moves the content part of the way toward the
		// selected panel each step, giving an eased approach.
		contentVector.x = Mathf.SmoothStep(contentRect.anchoredPosition.x, pansPos[selectedPanID].x, snapSpeed * Time.fixedDeltaTime);
		contentRect.anchoredPosition = contentVector;
	}

	/// <summary>
	/// Inertia is restored when a drag starts because FixedUpdate may have switched it off.
	/// </summary>
	public void Scrolling(bool scroll)
	{
		isScrolling = scroll;
		if (scroll) scrollRect.inertia = true;
	}
}
