/*
 * Kinds of action on objects, resources and obstacles, starting with Act_None at 0.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public enum ActionType
    {
        Act_None,
        Act_Obj_Build,
        Act_Obj_Upgrade,
        Act_Obj_Work,
        Act_Obj_Demolish,
        Act_Res_Take,
        Act_Obst_Remove,
        Act_Res_Product,
        Act_Obj_SpeedUpProduction,
        Act_Obj_Teleport_Base,
        Act_Obj_Disable_Devastator,
        Act_Obj_Return_Pet,
        Act_Obj_Scan_Mark,
        Act_Obj_Dig_Mark,
        Act_restore_trojan,
        /// <summary>
        /// Act_MaxIndex is 15, which equals the number of entries before it.
        /// </summary>
        Act_MaxIndex
    }
}
