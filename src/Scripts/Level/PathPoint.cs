using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
	/** A point of the level's path graph and the objects standing on it **/
	public class PathPoint
	{
		public int PointID { get; set; }
		public Vector3 PointPosition { get; set; }

		public List<BaseObject> PointObjects = new List<BaseObject>();
		public List<PathJoint> Joints = new List<PathJoint>();

		// a unit can't walk through it (units themselves stay listed on every point they passed, so they never block)
		public bool IsObstaclePoint
		{
			get { return PointObjects.Any(a => !(a is BaseMoveableObject) && (a.IsObstacle || a.IsEnemyUnit || a.IsResource || a.IsObst_Bees || (a is Portal && !(a as Portal).isActivated) || (a is Cableway && !(a as Cableway).isRestore))); }
		}

		public bool IsActivatedPortalPoint
		{
			get { return PointObjects.Any(a => a is Portal && (a as Portal).isActivated); }
		}

		public bool IsRepairedCablewayPoint
		{
			get { return PointObjects.Any(a => a is Cableway && (a as Cableway).isRestore); }
		}
	}
}
