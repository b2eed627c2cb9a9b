/*
 * Displays a scaled-down portal marker and keeps every initialized, enabled instance in a static
 * list shared by all instances. MoveBack and MoveForward shift it 350 units along z, in opposite
 * directions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
	public class WizardPortalPoint : BaseBuilding
	{
		[HideInInspector] public bool isActivated = true;

		public static MachinePortal currentPortal;

		public static Vector3 offsetBasePosition { get; private set; }

		public override void Init( ObjectType objType )
		{
			base.Init( objType );
			spriteObject.SetSprite( "machine_port" );
			transform.localScale *= 0.3f;

			// Added here and removed in OnDisable.
			points.Add( this );
		}

		public void MoveBack()
		{
			transform.position += Vector3.forward * 350;
		}

		public void MoveForward()
		{
			transform.position -= Vector3.forward * 350;
		}

		public static List<WizardPortalPoint> points = new List<WizardPortalPoint>();

		private void OnDisable()
		{
			points.Remove( this );
		}
	}
}
