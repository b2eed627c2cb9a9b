 using UnityEngine;
 namespace DDay
{
	public class DDTRexBoss : MonoBehaviour {

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}
	}
}
