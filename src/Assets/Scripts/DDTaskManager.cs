/*
 * Records which kinds of object have a special destroy task, keyed by a representative type rather
 * than the exact one. AddToList and IsHaveObjectSpecialTask both pass their input through GetType,
 * so any variant of a kind matches any other. The list is static, and nothing here removes
 * entries.
 */
using TimeManagerEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DDay
{
    public static class DDTaskManager
    {
        static List<ObjectType> objectsToDestroy = new List<ObjectType>();

        public static void AddToList(ObjectType objType, int additionalInfo)
        {
            ObjectType curType = GetType(objType, additionalInfo);
            // Duplicates are skipped, so each representative type is stored once.
            if (!objectsToDestroy.Contains(curType))
                objectsToDestroy.Add(curType);
        }

        public static bool IsHaveObjectSpecialTask(ObjectType objType, int additionalInfo)
        {
            ObjectType curType = GetType(objType, additionalInfo);
            return objectsToDestroy.Contains(curType);
        }

        /// <summary>
        /// The GameConsts checks run in order, and the first match collapses a variant to its 01
        /// type. A building place maps by additionalInfo: 0 quarry, 1 mill, 2 house, 3 mine, 4
        /// fireman house, 5 sawmill, 6 humorist house; other values and unknown types come back
        /// unchanged. For example, AddToList(Obj_BuildingPlace, 1) stores Obj_Mill01, so a later
        /// query on any type that IsMill accepts returns true.
        /// </summary>
        public static ObjectType GetType(ObjectType objType, int additionalInfo)
        {
            if (GameConsts.IsObst_Swamp(objType))
                return ObjectType.Obst_Swamp01;
            if (GameConsts.IsObst_Wood(objType))
                return ObjectType.Obst_Wood01;
            if (GameConsts.IsObst_Pit(objType))
                return ObjectType.Obst_Pit01;
            if (GameConsts.IsObst_Stone(objType))
                return ObjectType.Obst_Stone01;
            if (GameConsts.IsObst_Bridge(objType))
                return ObjectType.Obst_Bridge01;
            if (GameConsts.IsHouse(objType))
                return ObjectType.Obj_House01;
            if (GameConsts.IsFiremanHouse(objType))
                return ObjectType.Obj_FiremanHouse01;
            if (GameConsts.IsMill(objType))
                return ObjectType.Obj_Mill01;
            if (GameConsts.IsMine(objType))
                return ObjectType.Obj_Mine01;
            if (GameConsts.IsSawmill(objType))
                return ObjectType.Obj_Sawmill01;
            if (GameConsts.IsQuarry(objType))
                return ObjectType.Obj_Quarry01;
            if (objType == ObjectType.Obj_BuildingPlace)
            {
                if (additionalInfo == 1)
                    return ObjectType.Obj_Mill01;
                 if (additionalInfo == 0)
                    return ObjectType.Obj_Quarry01;
                 if (additionalInfo == 2)
                    return ObjectType.Obj_House01;
                 if (additionalInfo == 3)
                    return ObjectType.Obj_Mine01;
                 if (additionalInfo == 4)
                    return ObjectType.Obj_FiremanHouse01;
                 if (additionalInfo == 5)
                    return ObjectType.Obj_Sawmill01;
                 if (additionalInfo == 6)
                    return ObjectType.Obj_HumoristHouse01;

            }
            return objType;
        }
    }
}
