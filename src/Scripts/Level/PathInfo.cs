using System.Collections.Generic;

namespace TimeManagerEngine
{
	/** A path: its points from the start to the end, and the distance to walk **/
	public class PathInfo : List<PathPoint>
	{
		public const float HEX_SIZE = 80f;	// a hex of the map grid

		public float length;

		public PathInfo()
		{
		}

		public PathInfo(PathInfo other) : base(other)
		{
			length = other.length;
		}

		// a point between the start and the end blocks the way
		public bool ContainsObstacle
		{
			get
			{
				for (int i = 1; i < Count - 1; i++)
					if (this[i].IsObstaclePoint)
						return true;
				return false;
			}
		}
	}
}
