/*
 * Image gallery panel. The left and right buttons move an index through images, stopping at the
 * first and last image instead of wrapping, and the shown sprite is updated after each move.
 * Separate OK handlers close the panel through either the map or the main menu window manager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
    public class ArtPanel : wqWindowCustomClip 
    {
        public List<Sprite> images;
        public UnityEngine.UI.Image currentImage;
        public UnityEngine.UI.Button LeftButton;
        public UnityEngine.UI.Button RightButton;
        /// <summary>
        /// Always kept within 0 to images.Count - 1 by the click handlers.
        /// </summary>
        private int _currentIndex;

        void Start()
        {
            LeftButton.onClick.AddListener(OnLeftButtonClick);
            RightButton.onClick.AddListener(OnRightButtonClick);

            _currentIndex = 0;
            ChangeCurrentIndex();
        }

        void ChangeCurrentIndex()
        {
            Debug.Log(_currentIndex);
            currentImage.sprite = images[_currentIndex];
        }

        public void OnButtonClick_Ok()
        {
            MetaMapManager.Instance.windowManager.HideWnd(this, true);
        }

        public void OnButtonClick_Ok_InMainMenu()
        {
            MainMenuManager.Instance.windowManager.HideWnd(this, true);
        }

        void OnLeftButtonClick()
        {
            _currentIndex--;
            // Stops at the first image; at index 0 the left button leaves the current image shown.
            if(_currentIndex < 0)
            {
                _currentIndex = 0;
            }
            ChangeCurrentIndex();
        }

        void OnRightButtonClick()
        {
            _currentIndex++;
            // Stops at the last image; with 5 images, index 4 stays at 4.
            if(_currentIndex >= images.Count)
            {
                _currentIndex = images.Count-1;
            }
            ChangeCurrentIndex();
        }
    }
}
