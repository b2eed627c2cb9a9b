/*
 * Resource and worker kinds in one enum, numbered from 0 in declaration order.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    /** Тип ресурса/рабочей единицы **/
    public enum ResourceType
    {
        Res_Food,
        Res_Wood,
        Res_Stone,
        Res_Gem,
        Res_Worker,
        Res_Fireman,
        Res_Wizard,
        Res_Humorist,
        Res_Trouvaille,

        /// <summary>
        /// Res_MaxIndex is 9, the number of kinds before it.
        /// </summary>
        Res_MaxIndex
    };
}
