// The studio's tk2d extension that fades a whole window.
using System.Collections.Generic;
using UnityEngine;

// Opacity's alpha multiplies the alpha each child tk2d sprite and text mesh had when the adapter first met it.
public class tk2dOpacityAdapter : MonoBehaviour
{
	[SerializeField] private Color opacity = Color.white;
	private Dictionary<Component, float> baseAlpha;

	public Color Opacity
	{
		get { return opacity; }
		set
		{
			opacity = value;
			foreach (var s in GetComponentsInChildren<tk2dBaseSprite>(true)) s.alpha = BaseAlpha(s, s.color.a) * value.a;
			foreach (var t in GetComponentsInChildren<tk2dTextMesh>(true))
			{
				Color c = t.color;
				c.a = BaseAlpha(t, c.a) * value.a;
				t.color = c;
			}
		}
	}

	private float BaseAlpha(Component c, float current)
	{
		float a;
		if (baseAlpha == null) baseAlpha = new Dictionary<Component, float>();
		if (!baseAlpha.TryGetValue(c, out a)) baseAlpha[c] = a = current;
		return a;
	}
}
