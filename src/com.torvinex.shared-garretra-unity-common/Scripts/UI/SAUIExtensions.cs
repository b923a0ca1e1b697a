/*
 * Extension helpers that anchor a RectTransform to fill its parent with insets, and that fetch a
 * component or add it when absent.
 */
using UnityEngine;

public static class SAUIExtensions
{
	public static void StretchToParent(this RectTransform rt)
	{
		StretchToParent(rt, Vector2.zero);
	}

	public static void StretchToParent(this RectTransform rt, Vector2 padding)
	{
		// Positive padding insets every side: (5,5) gives offsetMin (5,5) and offsetMax (-5,-5).
		StretchToParent(rt, padding, -padding);
	}

	public static void StretchToParent(this RectTransform rt, RectOffset padding)
	{
		// Right and top are negated so positive RectOffset values shrink inward.
		StretchToParent(rt, new Vector2(padding.left, padding.bottom), new Vector2(-padding.right, -padding.top));
	}

	public static void StretchToParent(this RectTransform rt, Vector2 offsetMin, Vector2 offsetMax)
	{
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.offsetMin = offsetMin;
		rt.offsetMax = offsetMax;
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T existing = go.GetComponent<T>();
		return existing != null ? existing : go.AddComponent<T>();
	}
}
