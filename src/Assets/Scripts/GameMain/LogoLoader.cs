using UnityEngine;
using System.Collections;
using System.IO;

namespace TimeManagerEngine
{
	/// <summary>
	/// Safe way how to load logo - using plugin for anroid does not work for these reasons: 
	/// http://forum.unity3d.com/threads/another-problem-with-plugins-and-app-14.218129/
	/// </summary>
	public class LogoLoader : MonoBehaviour 
	{
		public MeshRenderer logoRender;

		IEnumerator Start()
		{
			string logoPath = Path.Combine(Application.streamingAssetsPath, "Localization/game_logo.png");
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ) {
				// On Android the streaming assets path already carries a scheme, so the prefix is
				// added only to plain paths.
				if(!logoPath.Contains("://"))
					logoPath = "file://" + logoPath;
				WWW www = new WWW (logoPath);
				yield return www;
				logoRender.material.mainTexture = www.texture;
			} else {
				Texture2D texture = new Texture2D (4, 4);
				using (FileStream fs = new FileStream (logoPath, FileMode.Open, FileAccess.Read)) {
					byte[] bytes = new byte[fs.Length];
					fs.Read (bytes, 0, (int)fs.Length);
						
					texture.LoadImage (bytes);
					logoRender.material.mainTexture = texture;
				}
			}
	    }
	}
}
