/*
 * When the player enters this trigger, it picks the next road tile and places it ahead. The tile
 * is a random one of the pooled tiles, or the finish patch once the patch counter reaches the
 * level's patch total. It then hides the other pooled tiles and moves the chosen tile 171 units
 * past this object's parent along z. Finally it activates the tile and gives its first revive
 * point to the gameplay manager.
 */
using UnityEngine;

using GameBase;
namespace FlippyBike
{
	public class TilesPooling : MonoBehaviour
	{

		public GameObject tile;
		public GameObject nextTile;
		public GameObject FirstRevivePoint;
		public GameObject[] tiles;


		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.tag == "Player")
			{
				PatchManager.instance.patchCount++;
				int randomIndex;

				// The counter is incremented first, so with 5 patches per level the fifth trigger
				// entry brings in the finish patch and hides every pooled tile.
				if (PatchManager.instance.patchCount == GamePlayManager.instance.levelsManager.currentNumberOfPatches)
				{
					nextTile = PatchManager.instance.FinishPatch;
					for (int i = 0; i < GetMax(); i++)
					{
						tiles[i].SetActive(false);
					}
				}
				else
				{
					randomIndex = Random.Range(0, GetMax());

					nextTile = tiles[randomIndex];

					for (int i = 0; i < GetMax(); i++)
					{
						if (i != randomIndex)
						{
							tiles[i].SetActive(false);
						}
					}

				}

				try
				{
					// The lookup includes inactive children, since the chosen tile may still be
					// disabled here. If it throws, the manager is found in the scene and the
					// lookup is retried on active children only.
					GamePlayManager.instance.RevivePoint = nextTile.GetComponentInChildren<TilesPooling>(true).FirstRevivePoint;
				}
				catch (System.Exception)
				{
					GameObject.FindObjectOfType<GamePlayManager>().RevivePoint = nextTile.GetComponentInChildren<TilesPooling>().FirstRevivePoint;
				}

				Vector3 nextPos = nextTile.transform.position;

				nextPos.z = this.transform.parent.position.z + 171;
				nextTile.transform.position = nextPos;
				nextTile.SetActive(true);
			}
		}

		/// <summary>
		/// Only the first MaxPatches entries of tiles are used. Levels at or below Set1's threshold
		/// use Set1, so level 3 with threshold 5 uses Set1 and level 6 uses Set2.
		/// </summary>
		private int GetMax()
		{
			if (GamePlayManager.instance.levelsManager.currentLevel <= GamePlayManager.instance.Set1.ThresholdLevel)
			{
				return GamePlayManager.instance.Set1.MaxPatches;
			}
			else
			{
				return GamePlayManager.instance.Set2.MaxPatches;
			}
		}
	}
}
