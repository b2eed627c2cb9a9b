using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
	/** The level's path graph: points joined by joints, and the shortest paths over it **/
	public class PathGraph : wqLocalSingletonBehaviour<PathGraph>
	{
		Dictionary<int, PathPoint> points = new Dictionary<int, PathPoint>();

		public void ClearAll()
		{
			points.Clear();
		}

		public void LoadData(List<LDPathPoint> path_points, List<LDPathJoint> path_joints)
		{
			foreach (LDPathPoint ldPoint in path_points)
			{
				PathPoint point = new PathPoint();
				point.PointID = ldPoint.id;
				point.PointPosition = new Vector3(ldPoint.x, ldPoint.y, ldPoint.z);
				points.Add(point.PointID, point);
			}

			foreach (LDPathJoint ldJoint in path_joints)
			{
				PathJoint joint = new PathJoint(points[ldJoint.a], points[ldJoint.b]);
				joint.Points[0].Joints.Add(joint);
				joint.Points[1].Joints.Add(joint);
			}
		}

		public PathPoint GetPathPointById(int id)
		{
			PathPoint point;
			points.TryGetValue(id, out point);
			return point;
		}

		// Shortest path from one point to another, both included (a point to itself: [point, point], length 0).
		// Points with an obstacle between them block the way unless ignoreObstacles; no way: empty, length PNT_NO_WAY.
		public PathInfo CalculatePath(PathPoint from, PathPoint to, bool ignoreObstacles = false)
		{
			PathInfo path = new PathInfo();
			path.length = PathPointToFind.PNT_NO_WAY;

			PathPoint start = GetGraphPoint(from);
			PathPoint end = GetGraphPoint(to);

			Dictionary<PathPoint, PathPointToFind> reached = new Dictionary<PathPoint, PathPointToFind>();
			List<PathPointToFind> open = new List<PathPointToFind>();
			PathPointToFind first = new PathPointToFind(start, 0, null);
			reached.Add(start, first);
			open.Add(first);

			while (open.Count > 0)
			{
				PathPointToFind cur = open[0];
				foreach (PathPointToFind item in open)
					if (item.distance < cur.distance)
						cur = item;
				open.Remove(cur);

				if (cur.point == end)
				{
					for (PathPointToFind item = cur; item != null; item = item.previous)
						path.Insert(0, item.point);
					if (start == end)
						path.Add(end);
					path.length = cur.distance;
					return path;
				}

				if (!ignoreObstacles && cur != first && cur.point.IsObstaclePoint)
					continue;

				foreach (PathJoint joint in cur.point.Joints)
				{
					if (!ignoreObstacles && !IsJointPassable(joint))
						continue;

					PathPoint next = joint.Points[0] == cur.point ? joint.Points[1] : joint.Points[0];
					float distance = cur.distance + GetJointLength(joint);

					PathPointToFind nextItem;
					if (!reached.TryGetValue(next, out nextItem))
					{
						nextItem = new PathPointToFind(next, distance, cur);
						reached.Add(next, nextItem);
						open.Add(nextItem);
					}
					else if (distance < nextItem.distance)
					{
						nextItem.distance = distance;
						nextItem.previous = cur;
					}
				}
			}

			return path;
		}

		// A unit stopped on its way to a work point stands on that point, off the graph: go on from the nearest graph point.
		PathPoint GetGraphPoint(PathPoint point)
		{
			PathPoint graphPoint;
			if (points.TryGetValue(point.PointID, out graphPoint) && graphPoint == point)
				return point;

			return points.Values.OrderBy(a => Vector2.Distance(a.PointPosition, point.PointPosition)).First();
		}

		// linked portals (cableway stations) take a unit over only when both are activated (restored)
		bool IsJointPassable(PathJoint joint)
		{
			PathPoint a = joint.Points[0];
			PathPoint b = joint.Points[1];

			if (a.PointObjects.Any(x => x is Portal) && b.PointObjects.Any(x => x is Portal))
				return a.IsActivatedPortalPoint && b.IsActivatedPortalPoint;

			if (a.PointObjects.Any(x => x is Cableway) && b.PointObjects.Any(x => x is Cableway))
				return a.IsRepairedCablewayPoint && b.IsRepairedCablewayPoint;

			return true;
		}

		// between activated portals a unit is teleported, so it walks nothing
		float GetJointLength(PathJoint joint)
		{
			PathPoint a = joint.Points[0];
			PathPoint b = joint.Points[1];

			if (a.IsActivatedPortalPoint && b.IsActivatedPortalPoint)
				return 0;

			return Vector2.Distance(a.PointPosition, b.PointPosition);
		}
	}
}
