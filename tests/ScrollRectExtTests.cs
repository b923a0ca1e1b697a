/*
 * Tests the ScrollRect extensions that give the normalized scroll position bringing an item into
 * view, as values from 0 to 1 on each axis.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace com.torvinex.unityui.Tests
{
    public class ScrollRectExtTests
    {
        /// <summary>
        /// Makes a child rect of the given size; worldPositionStays false keeps its local
        /// placement.
        /// </summary>
        private static RectTransform Rect(string name, Transform parent, float width, float height)
        {
            RectTransform rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rect.SetParent(parent, false);
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        [Fact]
        public void ItemIsCentredWhereTheContentAllows()
        {
            ScrollRect scroll = new GameObject("Scroll", typeof(RectTransform), typeof(ScrollRect)).GetComponent<ScrollRect>();
            scroll.viewport = Rect("Viewport", scroll.transform, 200, 100);
            scroll.content = Rect("Content", scroll.viewport, 1000, 1000);
            RectTransform bottomRight = Rect("Item", scroll.content, 100, 100);
            // The item sits at the content's bottom-right, beyond where the view can centre it, so
            // the horizontal result stops at 1 and the vertical at 0.
            bottomRight.anchoredPosition = new Vector2(450, -450);
            Assert.Equal(1f, scroll.GetNormalizedHorizontalScrollPositionFor(bottomRight));
            Assert.Equal(0f, scroll.GetNormalizedVerticalScrollPositionFor(bottomRight));

            // At 150x80 the content is smaller than the 200x100 viewport on both axes: nothing can
            // scroll, and both results are 0.5.
            scroll.content.sizeDelta = new Vector2(150, 80);
            Assert.Equal(0.5f, scroll.GetNormalizedHorizontalScrollPositionFor(bottomRight));
            Assert.Equal(0.5f, scroll.GetNormalizedVerticalScrollPositionFor(bottomRight));
        }
    }
}
