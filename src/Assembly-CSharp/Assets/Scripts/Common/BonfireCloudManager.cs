/*
 * Lays copies of the first child over the area of this object's BoxCollider2D in a staggered,
 * overlapping grid, then hides the template and the area collider and runs the callback. Every
 * copy is parented here, so SelfDestruction removes all of them together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TimeManagerEngine;

namespace DDay
{
	public class DDBonfireClouds : MonoBehaviour
	{

		private List<GameObject> cloudsGO = new List<GameObject>();

		private GameObject cloudPrefab;

		public void Init(Action callback)
		{
			

			cloudPrefab = transform.GetChild(0).gameObject;

			// The cloud size comes from a 3D BoxCollider on the template, and the area size from
			// the 2D collider on this object.
			Vector3 cloudSize = cloudPrefab.GetComponent<BoxCollider>().bounds.size;
			Vector3 containerSize = GetComponent<BoxCollider2D>().bounds.size;

			// Clouds are spaced half their size apart, so neighbours overlap. For example, an area
			// 10 wide with clouds 2 wide gives ceil(10 / 1) = 10 columns.
			int horizontalNum = Mathf.CeilToInt(containerSize.x / (cloudSize.x / 2));
			int verticalNum = Mathf.CeilToInt(containerSize.y / (cloudSize.y / 2));

			// The grid starts at the area's left edge and half a cloud below its top edge, in
			// world space.
			Vector3 startPos = new Vector3(-containerSize.x/2+ transform.position.x, containerSize.y/2- cloudSize.y/2+ transform.position.y,0);
			Vector3 tempPos = startPos;


			float offsetX = 0;
			for (int row = 0; row < verticalNum; row++)
			{
				// Odd rows shift right by half a cloud width, which staggers the grid.
				if (row % 2 == 1)
				{
					offsetX = cloudSize.x / 2;
				}
				else
				{
					offsetX = 0;
				}
				tempPos.y = startPos.y - cloudSize.y / 2 * row;


			
				for (int column = 0; column < horizontalNum; column++)
				{
					// z drops by 0.01 for every cloud and is never reset between rows, so every
					// copy gets its own depth.
					tempPos.z -= 0.01f;
					tempPos.x = startPos.x + cloudSize.x / 2 * column + offsetX;
					GameObject cloud = Instantiate(cloudPrefab, tempPos, Quaternion.identity);

					cloud.transform.SetParent(transform);
					cloud.name = "Cloud";
					cloudsGO.Add(cloud);
				}
			}
			cloudPrefab.SetActive(false);
			GetComponent<BoxCollider2D>().enabled = false;
			// A null callback makes Invoke throw, after the clouds are already built.
			callback.Invoke();
			
		}

		public void RedrawClouds()
		{
		}

		private void EndRedrawing()
		{
		}

		public void SelfDestruction()
		{
			Destroy(gameObject);
		}
	}
}
