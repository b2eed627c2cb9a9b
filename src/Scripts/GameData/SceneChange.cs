/*
 * Scene switch request: None at 0, or SecondaryMap at 1.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public enum SceneChange
    {
        None,
        SecondaryMap
    }
}
