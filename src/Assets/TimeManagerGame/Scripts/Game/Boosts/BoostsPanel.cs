/*
 * Turns each boost item on the panel on or off depending on whether its boost is available. The
 * Start coroutine waits one frame at a time until BoostsManager has a non-empty boost list, so the
 * items aren't shown or hidden before the boosts are loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
    public class BoostsPanel : MonoBehaviour
    {

        [SerializeField]
        private List<UIBoostItem> boostItems;

        IEnumerator Start ()
        {
            while(BoostsManager.I.boosts == null || BoostsManager.I.boosts.Count == 0)
            {
                yield return null;
            }

            int countActive = 0;
            foreach (var b in boostItems)
            {
                b.gameObject.SetActive(b.boost.isAvailable);

                if (b.boost.isAvailable)
                {
                    countActive++;
                }
            }
        }
    }
}
