namespace TimeManagerEngine
{
	/** A point reached while PathGraph searches a path: the point, the distance walked to it and the point it was reached from **/
	public class PathPointToFind
	{
		public const int PNT_NO_WAY = -3;	// PathInfo.length when there is no way to the point
		public const int PNT_WORK = -4;		// PointID of a point a unit works at, off the graph

		public PathPoint point;
		public float distance;
		public PathPointToFind previous;

		public PathPointToFind(PathPoint point, float distance, PathPointToFind previous)
		{
			this.point = point;
			this.distance = distance;
			this.previous = previous;
		}
	}
}
