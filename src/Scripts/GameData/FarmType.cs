/*
 * Four farm crop kinds, numbered 0 to 3 in declaration order.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public enum FarmType
    {
        strawberry,
        corn,
        grapes,
        pumpkin
    }
}
