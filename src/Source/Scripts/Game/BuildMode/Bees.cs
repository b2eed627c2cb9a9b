/*
 * Shows the one scarab selected by additionalInfo_2 and lets it be defeated and then hidden.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class Bees : BaseMapObject
    {
        public GameObject bees;
        public ParticleSystem beesParticles;
        public Animator[] scarabs;
        public tk2dSprite panelSprite;

        private int currentID;
        
        public void Start()
        {
            // The object's own mesh stays hidden; only the child scarabs are seen.
            gameObject.GetComponent<MeshRenderer>().enabled = false;
        }

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            
            currentID = additionalInfo_2;
            foreach(var scarab in scarabs)
                scarab.gameObject.SetActive(false);
            // additionalInfo_2 is 1-based here too: value 1 selects scarabs[0].
            scarabs[currentID - 1].gameObject.SetActive(true);
        }

        public void HideBees()
        {           
            // HideBees plays the defeat animation; Off then deactivates the same scarab.
            scarabs[currentID - 1].Play("Defeat");
        }

        public void Off()
        {
            scarabs[currentID - 1].gameObject.SetActive(false);
        }

        
    }
}
