/*
 * When a 2D trigger is entered by an object carrying a Worker, that worker is smoothly stopped and
 * the Devastator sound plays; other colliders are ignored.
 */
using TimeManagerEngine;

using UnityEngine;

/// <summary>
/// ПОЛЕ ОПУСТОШЕНИЯ
/// </summary>
public class DevastatorField : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        var worker = collision.GetComponent<Worker>();
        if (worker == null) return;

        worker.SmoothStop();

        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.Devastator);
    }
}
