/*
 * Represents a water column that can be destroyed or intact and offers work points where workers
 * queue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	public class WaterColumn : BaseMapObject
	{
		public bool isDestroyed;
		public GameObject bucket;

		public List<Worker> queueWorker = new List<Worker>();
		public List<Fireman> queue = new List<Fireman>();

		public WorkPoint waterPoint => workPoints[0];

		public override void Init( ObjectType objType )
		{
			// additionalInfo_1 equal to 1 marks it destroyed, and additionalInfo_2 selects the
			// sprite variant; variant 2 also moves the bucket.
			isDestroyed = additionalInfo_1 == 1;
			base.Init( objType );
			spriteObject.SetSprite( objectsAtlas, "water_column_" + additionalInfo_2 + ( isDestroyed ? "_destroyed" : "" ) );

			if ( additionalInfo_2 == 2 )
			{
				bucket.transform.localPosition = new Vector3( 30.6f, -69f, -9f );
			}
		}

		public void Restore()
		{
			isDestroyed = false;
			// Restore strips the "_destroyed" suffix from the current sprite name.
			spriteObject.SetSprite( objectsAtlas, spriteObject.CurrentSprite.name.Replace( "_destroyed", "" ) );
		}

		public WorkPoint GetFreeQueuePoint()
		{
			// Picks the free worker point closest to the column's own path point.
			return GetClosestFreeWorkPoint( ObjectPathPoint.PointPosition, ResourceType.Res_Worker );
		}
	}
}
