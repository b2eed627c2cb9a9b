/*
 * Shows a broken port sprite until Restore switches to the intact one, rebuilds its collider and
 * marks it restored.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class Wharf : BaseBuilding
	{
		[HideInInspector] public bool isRestore;

		public override void Init( ObjectType objType )
		{
			base.Init( objType );
			spriteObject.SetSprite( objectsAtlas, "port_broken" );
			spriteObject.ForceCreateCollider();
		}

		public void Restore()
		{
			spriteObject.SetSprite( objectsAtlas, "port" );
			spriteObject.ForceCreateCollider();
			isRestore = true;
		}
	}
}
