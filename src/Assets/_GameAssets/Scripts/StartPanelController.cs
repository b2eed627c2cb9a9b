/*
 * Shows the start button and enables its collider once the car has arrived. This happens
 * immediately if CarController already reports arrival; otherwise the panel subscribes to
 * OnMachineArrived and asks the CarController to check.
 */
using UnityEngine;

/// <summary>
///   КОНТРОЛЛЕР СТАРТОВОГО ОКНА
/// </summary>
public class StartPanelController : MonoBehaviour
{
    [SerializeField] GameObject buttonStart;
    [SerializeField] BoxCollider buttonCollider;

    private void OnEnable()
    {
        if (CarController.IsArrived) ShowMessageAndCollider();
        else
        {
            CarController.OnMachineArrived += ShowMessageAndCollider;
            GameObject.FindObjectOfType<CarController>().Check();
        }
    }

    private void OnDisable()
    {
        // Unsubscribing on disable keeps a hidden panel from reacting to a later arrival.
        CarController.OnMachineArrived -= ShowMessageAndCollider;
    }

    public void ShowMessageAndCollider()
    {
        buttonCollider.enabled = true;
        buttonStart.SetActive(true);
    }
}
