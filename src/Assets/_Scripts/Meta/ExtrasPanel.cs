/*
 * Menu of extras (art, music, guides). Each handler hides this panel and, except cancel, shows the
 * chosen panel. There are two sets of handlers: one for the meta map and one with the _InMainMenu
 * suffix for the main menu, each using that scene's window manager.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class ExtrasPanel : wqWindowCustomClip
    {
    	public void OnButtonClick_Art()
        {
            MetaMapManager.Instance.windowManager.HideWnd(this, true);
            MetaMapManager.Instance.windowManager.ShowWnd("ArtPanel");
        }

        public void OnButtonClick_Music()
        {
            MetaMapManager.Instance.windowManager.HideWnd(this, true);
            MetaMapManager.Instance.windowManager.ShowWnd("MusicPanel");
        }

        public void OnButtonClick_Guides()
        {
            MetaMapManager.Instance.windowManager.HideWnd(this, true);
            MetaMapManager.Instance.windowManager.ShowWnd("GuidesPanel");
        }

        public void OnButtonClick_Cansel()
        {
            MetaMapManager.Instance.windowManager.HideWnd(this, true);
        }


        public void OnButtonClick_Art_InMainMenu()
        {
            MainMenuManager.Instance.windowManager.HideWnd(this, true);
            MainMenuManager.Instance.windowManager.ShowWnd("ArtPanel");
        }
        
        public void OnButtonClick_Music_InMainMenu()
        {
            MainMenuManager.Instance.windowManager.HideWnd(this, true);
            MainMenuManager.Instance.windowManager.ShowWnd("MusicPanel");
        }

        public void OnButtonClick_Guides_InMainMenu()
        {
            MainMenuManager.Instance.windowManager.HideWnd(this, true);
            MainMenuManager.Instance.windowManager.ShowWnd("GuidesPanel");
        }
        
        public void OnButtonClick_Cansel_InMainMenu()
        {
            MainMenuManager.Instance.windowManager.HideWnd(this, true);
        }
    }
}
