/*
 * Deactivates its object on Awake in the StandartEdition build type, unless isDebug is ticked.
 */
using UnityEngine;

public class OffStandartEdition : MonoBehaviour
{
    [SerializeField] private bool isDebug;

    private void Awake()
    {
        if (isDebug) return;

        if (BuildType.instance.type == BuildTypes.StandartEdition)
        {
            gameObject.SetActive(false);
        }
    }
}
