/*
 * Loads the edition-specific logo from streaming assets when the object starts and shows it on one
 * target. GetFileName picks the file from the build type. Start is a coroutine: on Android and iOS
 * it fetches the file through WWW, and elsewhere it reads the bytes through LoadLogoTexture. The
 * texture then goes to the UI Image, else the SpriteRenderer, else the MeshRenderer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System;

namespace DDay.Localization
{
	public class DDLogoLocalization : MonoBehaviour 
	{
		public MeshRenderer meshRenderer;
		public Image imageUI;
		public string LocalizationLogoPath = "Localization/game_logo.png";
		public string standartEditionLogo = "game_logo.png";
		public string collectedEditionLogo = "ce_logo.png";

		/// <summary>
		/// Returns the standard logo only while playing with a build type other than
		/// CollectEdition, so edit mode always gets the collected-edition file. BuildType.instance
		/// starts as CollectEdition, so the collected logo is chosen unless that field is changed.
		/// </summary>
		string GetFileName()
		{
			bool isCollectEdititon = BuildType.instance.type == BuildTypes.CollectEdition;

			if (Application.isPlaying && isCollectEdititon == false) {
				return standartEditionLogo;
			}

			return collectedEditionLogo;
		}

		IEnumerator Start () 
		{
			string logoPath = System.IO.Path.Combine(Application.streamingAssetsPath, LocalizationLogoPath);
			// The file is looked up under Localization in streaming assets, e.g. with the default
			// fields StreamingAssets/Localization/ce_logo.png.
			logoPath = System.IO.Path.Combine(Application.streamingAssetsPath, ("Localization/" + GetFileName()));

			SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			// On these platforms streaming assets may sit inside the app package, so they are read
			// as a URL through WWW instead of through File.
			if(
				Application.platform == RuntimePlatform.Android ||
				Application.platform == RuntimePlatform.IPhonePlayer
			)
			{
				if(!logoPath.Contains("://"))
					logoPath = "file://" + logoPath;

				WWW lobyLogo = new WWW(logoPath);
				// Suspends the coroutine until the download finishes, because the texture reads
				// below need the loaded data.
				yield return lobyLogo;
				// Copies the download into an ARGB32 texture. The mesh branch and the aspect ratio
				// use this copy, while both sprite branches use lobyLogo.texture directly.
				Texture2D lobyTex = new Texture2D (lobyLogo.texture.width, lobyLogo.texture.height, TextureFormat.ARGB32, false);
				lobyTex.SetPixels (lobyLogo.texture.GetPixels ());
				lobyTex.Apply ();

				// Only the first target present gets the logo, in the order Image, SpriteRenderer,
				// MeshRenderer.
				if(imageUI)
				{
					imageUI.sprite = Sprite.Create(lobyLogo.texture, new Rect(0, 0, lobyLogo.texture.width, lobyLogo.texture.height), new Vector2(0.5f, 0.5f));
						
					var aspectFitter = imageUI.GetComponent<AspectRatioFitter>();
					if(aspectFitter)
					{
						// The ratio is width over height, so a 512x256 logo gives 2.
						aspectFitter.aspectRatio = (float)lobyTex.width / (float)lobyTex.height;
					}

					imageUI.enabled = true;
				}
				else if(spriteRenderer)
				{
					if(imageUI) 
						imageUI.enabled = false;
					
					spriteRenderer.sprite = Sprite.Create(lobyLogo.texture, new Rect(0, 0, lobyLogo.texture.width, lobyLogo.texture.height), new Vector2(0.5f, 0.5f));
				}
				else if(meshRenderer)
				{
					if(imageUI) 
						imageUI.enabled = false;
					
					// Scales the mesh to the texture's pixel size, so a 300x100 logo becomes 300
					// by 100 units, with z set to 0.
					meshRenderer.gameObject.transform.localScale = new Vector3(lobyTex.width, lobyTex.height, 0);
					meshRenderer.material.mainTexture = lobyTex;
				}
			}
			else
			{
				// On other platforms the file is read synchronously from disk, so no yield is
				// needed.
				Texture2D tex = LoadLogoTexture(logoPath);
				if(imageUI)
				{
					imageUI.sprite = Sprite.Create(tex, new Rect(0f, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					
					var aspectFitter = imageUI.GetComponent<AspectRatioFitter>();
					if(aspectFitter)
					{
						aspectFitter.aspectRatio = (float)tex.width / (float)tex.height;
					}

					imageUI.enabled = true;
				}
				else if(spriteRenderer)
				{
					if(imageUI) 
						imageUI.enabled = false;
					
					spriteRenderer.sprite = Sprite.Create(tex, new Rect(0f, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				}
				else if(meshRenderer)
				{
					if(imageUI) 
						imageUI.enabled = false;

					meshRenderer.gameObject.transform.localScale = new Vector3(tex.width, tex.height, 0);
					meshRenderer.material.mainTexture = tex;
				}
			}
		}

		/// <summary>
		/// Returns the texture in its initial 0x0 state when the file does not exist. Otherwise
		/// LoadImage decodes the bytes and resizes the texture to the image.
		/// </summary>
		Texture2D LoadLogoTexture(string filePath)
		{
			Texture2D tex = new Texture2D (0, 0, TextureFormat.ARGB32, false);
			if (File.Exists (filePath))
			{
				byte[] texBytes = File.ReadAllBytes(filePath);
				tex.LoadImage (texBytes);
			}

			return tex;
		}
	}
}
