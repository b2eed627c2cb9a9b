/*
 * Four style values: kNone, then left, center and right variants, numbered 0 to 3.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public enum tk2dTrancateStyle
    {
        kNone,
        kTrancateLeft,
        kTrancateCenter,
        kTrancateRight,
    }
}
