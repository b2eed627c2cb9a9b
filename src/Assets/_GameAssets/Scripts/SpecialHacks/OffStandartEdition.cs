using UnityEngine;

public class OffStandartEdition : MonoBehaviour
{
    [SerializeField] private bool isDebug;

    private void Awake()
    {
        if (isDebug) return;

        if (BuildType.instance.type == BuildStateType.Standart)
        {
            gameObject.SetActive(false);
        }
    }
}
