/*
 * Turns an empty plot into a placeholder for one specific building. additionalInfo_1 selects the
 * level-one type that can be built there and the symbol sprite shown on its icon.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class BuildingArea : BaseMapObject
    {
        public tk2dBaseSprite icon;
        public ObjectType objToBuild;
        
        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            
            // Values 0 to 6 are handled, in the order 0, 1, 2, 3, 5, 6, 4. Any other value leaves
            // objToBuild and the icon sprite unchanged.
            if (additionalInfo_1 == 0)
            {
                objToBuild = ObjectType.Obj_Quarry01;
                icon.SetSprite("symbol_stone_1");
            }
            else if (additionalInfo_1 == 1)
            {
                objToBuild = ObjectType.Obj_Mill01;
                icon.SetSprite("symbol_eat_1");
            }
            else if (additionalInfo_1 == 2)
            {
                objToBuild = ObjectType.Obj_House01;
                icon.SetSprite("symbol_builder_1");
            }
            else if (additionalInfo_1 == 3)
            {
                objToBuild = ObjectType.Obj_Mine01;
                icon.SetSprite("symbol_cristall_1");
            }
            else if (additionalInfo_1 == 5)
            {
                objToBuild = ObjectType.Obj_FiremanHouse01;
                icon.SetSprite("symbol_firefighter_1");
            }
            else if (additionalInfo_1 == 6)
            {
                objToBuild = ObjectType.Obj_Sawmill01;
                icon.SetSprite("symbol_wood_1");
            }
            else if (additionalInfo_1 == 4)
            {
                objToBuild = ObjectType.Obj_HumoristHouse01;
                icon.SetSprite("symbol_humorist_1");
            }
        }
    }
}
