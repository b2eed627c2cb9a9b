/*
 * Which map scene is current: MetaMap at 0 or SecondaryMetaMap at 1.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public enum CurrentScene
    {
        MetaMap,
        SecondaryMetaMap
    }
}
