/*
 * Links an enemy unit with four resource object types; its 2D trigger handler does nothing.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class EnemyUnitCollider : MonoBehaviour
	{
		private ObjectType[] m_AllowedTypes = new ObjectType[]
		{
			ObjectType.Res_Food,
			ObjectType.Res_Wood,
			ObjectType.Res_Stone,
			ObjectType.Res_Gem
		};
		
		public EnemyUnit m_TargetUnit;
		
		void OnTriggerEnter2D( Collider2D other )
		{
		}
	}
}
