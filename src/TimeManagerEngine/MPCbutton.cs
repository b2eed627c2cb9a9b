/*
 * A clickable logo button that shows only in a build with ProjectSettings.I.isIXVOTRA_build set.
 * Start loads a URL and two logo textures from an fsdata folder beside the player, and hides the
 * whole object if any step fails. After that, tk2dUIItem events move ButtonState between normal,
 * hover and pressed. Each change through the setter swaps the texture and resizes the quad and
 * collider to match it. A click opens the loaded URL.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
	[RequireComponent(typeof(tk2dUIItem))]
	public class MPCbutton : MonoBehaviour
	{
		/// <summary>
		/// kNumStates, like kNormal, falls through to the final branch of ChangeTexture.
		/// </summary>
		public enum eIXVOTRAButtonState
		{
			kNormal = 0,
			kHoverOver,
			kPressed,
			kDisabled,
			kNumStates,
		};

		public Material buttonMaterial;
		public Transform buttonTransform;
		public BoxCollider buttonCollider;

		private string website_url = "";

		Texture2D normalState;
		Texture2D activeState;
		
		tk2dUIItem uiItem;

		private eIXVOTRAButtonState buttonState = eIXVOTRAButtonState.kNormal;

		Vector3 scale = Vector3.one;

		IEnumerator Start() {
			Debug.Log(ProjectSettings.I.isIXVOTRA_build);
			if(!ProjectSettings.I.isIXVOTRA_build) {
				this.gameObject.SetActive(false);
				yield break;
			}
			
			yield return StartCoroutine(LoadWebsiteUrl());
			if(string.IsNullOrEmpty(website_url)) {
				this.gameObject.SetActive(false);
				yield break;
			}
				
			yield return StartCoroutine(LoadTextures());
			if(normalState == null || activeState == null) {
				this.gameObject.SetActive(false);
				yield break;
			}
			
			// The self-assignment runs the setter, so ChangeTexture applies the textures that have
			// just loaded.
			ButtonState = ButtonState;
		}

		IEnumerator LoadWebsiteUrl()
		{
			// On Windows and Linux players dataPath is the _Data folder, but on macOS it is
			// Contents inside the app bundle. The extra parent there lets both paths reach the
			// folder that holds the player.
			string url = "file://" + Application.dataPath + "/../fsdata/website.url";
			if(Application.platform == RuntimePlatform.OSXPlayer) {
				url = "file://" + Application.dataPath + "/../../fsdata/website.url";
			}
			string resStrings = "";
			WWW www = new WWW(url);
			yield return www;
			if(string.IsNullOrEmpty(www.error)) {
				resStrings = www.text;
			}
			www.Dispose();

			if(!string.IsNullOrEmpty(resStrings))
			{
				string[] strings = resStrings.Split('\n');

				string value = "";

				// Each line is cut after its first '='; a line without one keeps its whole text,
				// because IndexOf gives -1. The first line containing URL or url wins, so 'URL =
				// x' yields 'x'.
				for(int i = 0; i < strings.Length; i++) {
					value = strings[i].Substring(strings[i].IndexOf("=") + 1);
					value = value.Trim();

					if(strings[i].Contains("URL") || strings[i].Contains("url")) {
						website_url = value;
						break;
					}
				}
			}
		}

		IEnumerator LoadTextures() {
			string url = "file://" + Application.dataPath + "/../fsdata/logo_na.png";
			if(Application.platform == RuntimePlatform.OSXPlayer) {
				url = "file://" + Application.dataPath + "/../../fsdata/logo_na.png";
			}
			WWW www = new WWW(url);
			yield return www;
			// A failed load leaves the texture null, which Start treats as a reason to hide the
			// button.
			if(string.IsNullOrEmpty(www.error) && www.texture != null) {
				normalState = www.texture;
			}
			www.Dispose();

			url = "file://" + Application.dataPath + "/../fsdata/logo_a.png";
			if(Application.platform == RuntimePlatform.OSXPlayer) {
				url = "file://" + Application.dataPath + "/../../fsdata/logo_a.png";
			}
			www = new WWW(url);
			yield return www;
			if(string.IsNullOrEmpty(www.error) && www.texture != null) {
				activeState = www.texture;
			}
			www.Dispose();
		}

		public eIXVOTRAButtonState ButtonState
		{
			get
			{
				return buttonState;
			}
			set
			{
				buttonState = value;
				ChangeTexture();
			}
		}

		void OnEnable()
		{
			uiItem = GetComponent<tk2dUIItem>();
			
			if (uiItem != null)
			{
				uiItem.OnHoverOver += HandleOnHoverOver;
				uiItem.OnHoverOut += HandleOnHoverOut;
				uiItem.OnDown += HandleOnDown;
				uiItem.OnUp += HandleOnUp;
				// Release goes to the same handler as Up, so the state returns to normal either
				// way.
				uiItem.OnRelease += HandleOnUp;
				uiItem.OnClick += HandleOnClick;
			}
		}
		
		void OnDisable()
		{
			uiItem = GetComponent<tk2dUIItem>();
			
			if (uiItem != null)
			{
				uiItem.OnHoverOver -= HandleOnHoverOver;
				uiItem.OnHoverOut -= HandleOnHoverOut;
				uiItem.OnDown -= HandleOnDown;
				uiItem.OnUp -= HandleOnUp;
				uiItem.OnRelease -= HandleOnUp;
				uiItem.OnClick -= HandleOnClick;
			}
		}

		private void ChangeTexture()
		{		
			// Until both textures exist only the state value changes; the visuals catch up at the
			// end of Start.
			if (normalState == null || activeState == null)
			{
				return;
			}
			uiItem = GetComponent<tk2dUIItem>();
			// Re-enabled on every change so that leaving kDisabled restores input; only the
			// kDisabled branch turns it off.
			uiItem.enabled = true;

			if (buttonState == eIXVOTRAButtonState.kHoverOver)
			{
				// Scale takes the texture's pixel size, with z left at 1 from Vector3.one; a 200
				// by 80 logo gives localScale and collider size (200, 80, 1).
				scale.x = activeState.width;
				scale.y = activeState.height;
				buttonTransform.localScale = scale;
				buttonCollider.size = scale;
				buttonMaterial.mainTexture = activeState;
				
				uiItem.enabled = true;
			}
			else if (buttonState == eIXVOTRAButtonState.kPressed)
			{
				scale.x = normalState.width;
				scale.y = normalState.height;
				buttonTransform.localScale = scale;
				buttonCollider.size = scale;
				buttonMaterial.mainTexture = normalState;
				
				uiItem.enabled = true;
			}
			else if (buttonState == eIXVOTRAButtonState.kDisabled)
			{
				scale.x = normalState.width;
				scale.y = normalState.height;
				buttonTransform.localScale = scale;
				buttonCollider.size = scale;
				buttonMaterial.mainTexture = normalState;
				
				uiItem.enabled = false;
			}
			else
			{
				scale.x = normalState.width;
				scale.y = normalState.height;
				buttonTransform.localScale = scale;
				buttonCollider.size = scale;
				buttonMaterial.mainTexture = normalState;
			}
		}
		
		void HandleOnHoverOut()
		{
			// A disabled button ignores hover, press and release.
			if (ButtonState != eIXVOTRAButtonState.kDisabled)
			{
				ButtonState = eIXVOTRAButtonState.kNormal;
			}
		}
		
		void HandleOnHoverOver()
		{
			if (ButtonState != eIXVOTRAButtonState.kDisabled)
			{
				ButtonState = eIXVOTRAButtonState.kHoverOver;
			}
		}
		
		void HandleOnDown()
		{
			if (ButtonState != eIXVOTRAButtonState.kDisabled)
			{
				ButtonState = eIXVOTRAButtonState.kPressed;
			}
		}
		
		void HandleOnUp()
		{
			if (ButtonState != eIXVOTRAButtonState.kDisabled)
			{
				ButtonState = eIXVOTRAButtonState.kNormal;
			}
		}

		void HandleOnClick() {

			// Resets the state as on release, then opens the URL read at start.
			HandleOnUp();
			Application.OpenURL(website_url);
		}
	}
}
