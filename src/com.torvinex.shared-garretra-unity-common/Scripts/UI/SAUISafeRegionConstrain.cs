/*
 * Fits this object's RectTransform inside its parent by a given inset and remembers the last inset
 * applied.
 */
using UnityEngine;

namespace com.torvinex.unityui
{
	public class SAUISafeRegionConstrain : MonoBehaviour
	{
		private RectTransform _rectTransform;

		public RectOffset CurrentOffset { get; private set; }

		private void Awake()
		{
			_rectTransform = GetComponent<RectTransform>();
		}

		public void ApplyOffset(RectOffset rectOffset)
		{
			// Without a RectTransform the call is ignored and CurrentOffset keeps its prior value.
			if (_rectTransform == null)
			{
				return;
			}
			CurrentOffset = rectOffset;
			_rectTransform.StretchToParent(rectOffset);
		}
	}
}
