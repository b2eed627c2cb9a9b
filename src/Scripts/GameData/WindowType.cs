/*
 * Kinds of window, with None as the default zero value.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public enum WindowType
    {
        None,
        Pet,
        Brian,
        BigWindow,
        ArrowWindow,
        Info,
        InfoButton,
    }
}
