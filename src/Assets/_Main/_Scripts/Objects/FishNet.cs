/*
 * A fish net that shows a broken sprite after Init and an intact one after Restore, rebuilding its
 * collider for each sprite and setting isRestore.
 */
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
    public class FishNet : BaseBuilding
    {
        [HideInInspector]
        public bool isRestore;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            spriteObject.SetSprite(objectsAtlas, "fish_net_broken");
            spriteObject.ForceCreateCollider();
        }

        public void Restore()
        {
            spriteObject.SetSprite(objectsAtlas, "fish_net");
            spriteObject.ForceCreateCollider();

            isRestore = true;
        }
    }
}
