/*
 * Static pools of inactive claw and gremlin objects. Get pops and reactivates a pooled object or
 * instantiates a new one from ObjectsManager's prefabs. Add pre-creates an inactive one, and
 * Destroy disables and deactivates an object and pushes it back for reuse. Each Get raises
 * ClawActivate or LizardActivate with a fixed message, and the static stacks persist until Clear
 * is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TimeManagerEngine;

namespace DDay
{
	public class DDObjectsPool : MonoBehaviour
	{
		private static Stack<GameObject> _claw = new Stack<GameObject>();
		private static Stack<GameObject> _gremlin = new Stack<GameObject>();

        public static event System.Action<string> ClawActivate;
        public static event System.Action<string> LizardActivate;

        /// <summary>
        /// Only forgets the pooled references; the GameObjects themselves are not destroyed here.
        /// </summary>
        public static void Clear()
		{
			_claw.Clear();
			_gremlin.Clear();
		}
        
		public static GameObject GetClaw()
		{
			GameObject obj;
			if (_claw.Count > 0)
			{
				GameObject claw = _claw.Pop();
				claw.SetActive(true);
				obj = claw;
			}
			else
				obj = Instantiate(wqLocalSingletonBehaviour<ObjectsManager>.I.prefab_claw);

            if (ClawActivate != null)
            {
                ClawActivate("ClawActivation");
            }

            return obj;
		}
        
		public static void AddClaw()
		{
			GameObject claw = Instantiate(wqLocalSingletonBehaviour<ObjectsManager>.I.prefab_claw);
			claw.SetActive(false);
			_claw.Push(claw);

		}
        
		/// <summary>
		/// Returns a claw to the pool rather than destroying it; Start does not run again when the
		/// claw is reactivated, so GetClaw alone does not redo its setup.
		/// </summary>
		public static void DestroyClaw(GameObject claw)
		{
			claw.GetComponent<DDClaw>().Disable();
			claw.SetActive(false);
			_claw.Push(claw);

		}
        
		public static GameObject GetGremlin()
		{
			GameObject obj;
			if (_gremlin.Count > 0)
			{
				GameObject gremlin = _gremlin.Pop();
				gremlin.SetActive(true);
				obj =  gremlin;
			}
			else if(Player.Instance.CurrentLevel == 36)
				obj  = Instantiate(wqLocalSingletonBehaviour<ObjectsManager>.I.prefab_priest);
			else
				obj = Instantiate(wqLocalSingletonBehaviour<ObjectsManager>.I.prefab_gremlin);

             if (LizardActivate != null)
            {
                LizardActivate("LizardActivation");
            }

            return obj;
		}
        
		public static void AddGremlin()
		{
			GameObject gremlin;
			if(Player.Instance.CurrentLevel == 36)
				gremlin  = Instantiate(wqLocalSingletonBehaviour<ObjectsManager>.I.prefab_priest);
			else
				gremlin = Instantiate(wqLocalSingletonBehaviour<ObjectsManager>.I.prefab_gremlin);

			gremlin.SetActive(false);
			_gremlin.Push(gremlin);
		}

		public static void DestroyGremlin(GameObject gremlin)
		{
			gremlin.GetComponent<Gremlin>().Disable();
			gremlin.SetActive(false);
			_gremlin.Push(gremlin);
		}
	}
}
