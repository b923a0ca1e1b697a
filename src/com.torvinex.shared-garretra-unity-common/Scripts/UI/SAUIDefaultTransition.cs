/*
 * Draws a full-screen black overlay whose alpha is stepped toward opaque or clear each frame,
 * depending on the base class's State, with a centred text label on top. Awake builds the overlay
 * and label; Update moves alpha by unscaled time and calls OnFadedIn or OnFadedOut once alpha
 * reaches 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.unityui
{
	public class SAUIDefaultTransition : SAUITransition
	{
		public static float FadeInTime = 0.5f;
		public static float FadeOutTime = 0.75f;

		private RawImage img;
		private Texture2D texture;

		void Awake()
		{
			texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			texture.SetPixel(0, 0, Color.black);
			texture.Apply();
			img = gameObject.AddComponent<RawImage>();
			img.texture = texture;
			// Padding (-10,-10) gives offsetMin (-10,-10) and offsetMax (10,10), so the image
			// overhangs each parent edge by 10 units.
			img.rectTransform.StretchToParent(new Vector2(-10, -10));
			img.color = new Color(0, 0, 0, 0);

			TextLbl = new GameObject().AddComponent<Text>();
			TextLbl.transform.SetParent(transform, false);
			TextLbl.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
			TextLbl.rectTransform.StretchToParent();
			TextLbl.alignment = TextAnchor.MiddleCenter;
			TextLbl.fontSize = 42;
		}

		/// <summary>
		/// A Texture2D made at runtime outlives its GameObject unless destroyed explicitly.
		/// </summary>
		protected override void OnDestroy()
		{
			if (texture != null)
			{
				Destroy(texture);
			}
		}

		protected override void DoFadeIn(bool instantly)
		{
		}

		protected override void DoFadeOut(bool instantly)
		{
		}

		private void Update()
		{
			Color c = img.color;
			if (State == SAUITranstionState.FadingIn)
			{
				// Unscaled time keeps fades running when timeScale is 0; with FadeInTime 0.5 a
				// 0.016 s frame adds 0.032 alpha, and a zero or negative time completes in one
				// frame.
				c.a = Mathf.Min(1, c.a + (FadeInTime <= 0 ? 1 : Time.unscaledDeltaTime / FadeInTime));
				if (c.a >= 1)
				{
					OnFadedIn();
				}
			}
			else if (State == SAUITranstionState.FadingOut)
			{
				c.a = Mathf.Max(0, c.a - (FadeOutTime <= 0 ? 1 : Time.unscaledDeltaTime / FadeOutTime));
				if (c.a <= 0)
				{
					OnFadedOut();
				}
			}
			img.color = c;
		}
	}
}
