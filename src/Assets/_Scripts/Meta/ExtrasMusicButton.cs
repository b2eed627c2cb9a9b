/*
 * Play/pause toggle for one extras music track. A click either starts the track and subscribes to
 * the AudioManager stop event, or stops it and unsubscribes. The subscription lets the button go
 * back to its play icon and state when playback stops by other means.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TimeManagerEngine
{
    public class ExtrasMusicButton : MonoBehaviour 
    {
        public AudioClipId id;
        public Sprite playSprite;
        public Sprite pauseSprite;
        /// <summary>
        /// Tracks whether this button started a track that has not stopped yet; it chooses between
        /// play and stop on the next click.
        /// </summary>
        private bool isPlaing;
        private Button _button;

        private LocalizationItem _localisationItem;
        /// <summary>
        /// Looked up from child objects on first access, then cached.
        /// </summary>
        public LocalizationItem localizationItem
        {
            get
            {
                if(_localisationItem == null)
                {
                    _localisationItem = GetComponentInChildren<LocalizationItem>();
                }
                return _localisationItem;
            }
        }

    	void Awake () 
        {
            _button = GetComponentInChildren<Button>();
            _button.onClick.AddListener(OnMusicButtonClick);
    	}
    	
        void OnMusicButtonClick()
        {
            if(isPlaing)
            {
                _button.image.sprite = playSprite;
                // Unsubscribes before stopping, so the stop it causes does not call back into this
                // button.
                AudioManager.Instance.OnExtrasMusicStopPlaying -= OnCurrentMusicStopPlaing;
                AudioManager.Instance.StopPlayExtrasMusic();
            }
            else
            {
                _button.image.sprite = pauseSprite;
                AudioManager.Instance.StartPlayExtrasMusic(id);
                AudioManager.Instance.OnExtrasMusicStopPlaying += OnCurrentMusicStopPlaing;
            }
            isPlaing = !isPlaing;
        }

        /// <summary>
        /// Called by AudioManager when the track stops; it resets the icon and state so the next
        /// click plays again.
        /// </summary>
        void OnCurrentMusicStopPlaing()
        {
            _button.image.sprite = playSprite;
            isPlaing = false;
        }
    }
}
