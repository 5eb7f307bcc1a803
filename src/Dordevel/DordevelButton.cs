/*
 * Holds the texture, texts and click action for one ad button, plus hooks the caller sets to
 * register the icon and label objects as clickable.
 */
using System;
using UnityEngine;

namespace Dordevel
{
	public class DordevelButton
	{
		public Texture2D Texture;
		public string Text;
		public string Text2;
		public string CallToActionText;
		public Action Action;
		public Action<GameObject> RegisterIconAsClickable;
		public Action<GameObject> RegisterLabelAsClickable;

		public void UnregisterFromClickable(GameObject go)
		{
			var boxCollider = go.GetComponent<BoxCollider2D>();
			if (boxCollider != null)
			{
				// DestroyImmediate removes the collider at once instead of at frame end, so the
				// object stops taking 2D clicks within the same frame.
				UnityEngine.Object.DestroyImmediate(boxCollider);
			}
		}

		public Sprite GetSprite()
		{
			// Needs Texture to be set; the sprite covers the whole texture with its pivot at the
			// centre (0.5, 0.5).
			return Sprite.Create(Texture, new Rect(0, 0, Texture.width, Texture.height), Vector2.one / 2);
		}
	}
}
