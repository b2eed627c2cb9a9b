/*
 * Two bridge visual variants: left is 0 and right is 1.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public enum BridgeVisualType
    {
        left,
        right,
    }
}
