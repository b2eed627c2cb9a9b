/*
 * Plays the button click sound through AudioManager whenever the tk2dUIItem on the same GameObject
 * is clicked.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class ButtonSound : MonoBehaviour {

        private tk2dUIItem item;

        void Awake () {
	        item = GetComponent<tk2dUIItem>();
	        item.OnClick += OnClick;
	    }

        void OnClick () {
	        AudioManager.I.PlaySound (AudioClipId.sound_btn_click);
	    }
    }
}
