/*
 * Panel holding per-platform store links for other games; it deactivates its own object as soon as
 * Start runs.
 */
using UnityEngine;

using TimeManagerEngine;

/// <summary>
/// ПАНЕЛЬ ССЫЛКИ НА ДРУГИЕ ИГРЫ
/// </summary>
public class OurGames : MonoBehaviour
{
    [SerializeField] private string _urlAndroid;
    [SerializeField] private string _urlIOS;
    [SerializeField] private string _urlMacStore;
    [SerializeField] private string _urlAmazon;

    private void Start()
    {
        gameObject.SetActive(false); 
    }

    public void OpenOurGames()
    {

    }
}
