/*
 * Pressing S hides the listed interface objects, together with the GameLogicManager's object that
 * Start adds to the list. It then captures a PNG into a Screenshots folder under persistent data
 * and shows the objects again. The running coroutine is kept in cr_screenshot, so further presses
 * are ignored until it finishes and clears the field.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

using UnityEngine;

using TimeManagerEngine;

public class ScreenShooter : MonoBehaviour
{
    [SerializeField] private List<GameObject> _userInterface = new List<GameObject>();
    private string folderPath = "Screenshots";   

    Coroutine cr_screenshot;

    void Start()
    {
        var gameLogicManager = FindObjectOfType<GameLogicManager>().gameObject;
        _userInterface.Add(gameLogicManager);
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            Debug.Log(cr_screenshot == null);
            if (cr_screenshot == null) cr_screenshot = StartCoroutine(TakeScreenshot());
        }
    }

    
    IEnumerator TakeScreenshot()
    {
        foreach (GameObject gObject in _userInterface)
        {
            gObject.SetActive (false);
        }


        // Waiting for the end of the frame lets the frame render without the hidden interface
        // before the capture is requested.
        yield return new WaitForEndOfFrame();
        if(!Directory.Exists (Application.persistentDataPath+"/"+folderPath))
        {
            Directory.CreateDirectory (Application.persistentDataPath + "/" + folderPath);
        }

        String time = DateTime.Now.ToString();


        // Slashes, spaces and colons in the local time string are replaced so the text can go into
        // a file name; for example, a "12:30" part becomes "12-30".
        time=time.Replace("/", "-");
        time=time.Replace(" ", "_");
        time=time.Replace(":", "-");

        string screenshotPath = string.Format("{0}/level{1}_{2}.png", Application.persistentDataPath + "/" + folderPath, Player.I.CurrentLevel, time);
        Debug.Log(screenshotPath);
        ScreenCapture.CaptureScreenshot(screenshotPath); 
 

        // The interface stays hidden for half a second, which leaves the capture time to run
        // before the objects reappear.
        yield return new WaitForSeconds(0.5f);

        foreach (GameObject gObject in _userInterface)
        {
            gObject.SetActive (true);
        }

        StopCoroutine(cr_screenshot);
        cr_screenshot = null;
    }
}
