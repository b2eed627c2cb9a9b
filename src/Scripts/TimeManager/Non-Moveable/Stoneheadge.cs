/*
 * Shows one broken stone-circle part, picked by additionalInfo_2, until Restore plays sparkles and
 * switches to that part's "_norm" sprite.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class Stoneheadge : BaseBuilding
	{
		[HideInInspector] public bool isRestore;

		public ParticleSystem sparkleParticles;

		public override void Init( ObjectType objType )
		{
			base.Init( objType );
			spriteObject.SetSprite( objectsAtlas, "stonehenge_part_" + additionalInfo_2 + "_broken" );
			spriteObject.ForceCreateCollider();
		}

		public void Restore()
		{
			sparkleParticles.Play();
			spriteObject.SetSprite( objectsAtlas, "stonehenge_part_" + additionalInfo_2 + "_norm" );
			spriteObject.ForceCreateCollider();
			isRestore = true;
		}
	}
}
