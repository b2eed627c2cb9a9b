namespace TimeManagerEngine
{
	/** A walkable link between two path points (between linked portals or cableway stations: the teleport or the cabin) **/
	public class PathJoint
	{
		public PathPoint[] Points;

		public PathJoint(PathPoint a, PathPoint b)
		{
			Points = new PathPoint[] { a, b };
		}
	}
}
