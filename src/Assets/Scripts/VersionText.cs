/*
 * Shows the application version in a child Text only when the project settings enable it; once one
 * instance has shown it, that instance survives scene loads and later copies destroy themselves.
 */
using UnityEngine;
using TimeManagerEngine;

public class VersionText : MonoBehaviour {
    static VersionText instance;

	// Use this for initialization
	void Start () {
        //Destroy this
		if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        if (!wqGlobalSingletonBehaviour<ProjectSettings>.I.showVersion) return;

        instance = this;
        GetComponentInChildren<UnityEngine.UI.Text>().text = Application.version;

        DontDestroyOnLoad(this.gameObject);
    } 
}
