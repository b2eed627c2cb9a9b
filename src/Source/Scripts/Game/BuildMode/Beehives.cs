/*
 * Shows one pillar chosen by additionalInfo_2 as a broken beehive pillar, and plays its repair
 * animation when restored.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class Beehives : BaseBuilding
    {
        [HideInInspector]
        public bool isRestore;
        
        public GameObject bees;
        public GameObject[] pillars;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            // additionalInfo_2 is 1-based: value 1 selects pillars[0].
            int currentID = additionalInfo_2 - 1;
            foreach(var pillar in pillars)
                pillar.SetActive(false);
            // All pillars are hidden first so only the selected one is visible.
            pillars[currentID].SetActive(true);
            pillars[currentID].GetComponent<Animator>().Play("Broken");
        }
        
        public void Restore()
        {
            // Sets the flag; the pillar switches to its "Fixing" animation.
            isRestore = true;
            int currentID = additionalInfo_2 - 1;
            pillars[currentID].GetComponent<Animator>().Play("Fixing");
        }
    }
}
