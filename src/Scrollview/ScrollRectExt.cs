using UnityEngine;

namespace com.torvinex.unityui
{
    public static class ScrollRectExt
    {
        private static Vector3[] tempCorners = new Vector3[4];

        /// <summary>
        /// Returns normalized scroll coordinate that will put given rectangle in middle of the screen.
        /// This function takes into account skewed cameras (like in VR) by measuring world position of rectTransform.
        /// </summary>
        /// <param name="itemHotspot">Relative position of item that needs to be matched to viewport position [0, 1]</param>
        public static float GetNormalizedHorizontalScrollPositionFor(this UnityEngine.UI.ScrollRect scrollRect, RectTransform itemRect, float itemHotspot = .5f)
        {
            // viewport
            scrollRect.viewport.GetWorldCorners(tempCorners);
            float viewportMinX, viewportMaxX;
            MinMaxX(tempCorners, out viewportMinX, out viewportMaxX);
            float viewportVisualWidth = viewportMaxX - viewportMinX;

            // content
            scrollRect.content.GetWorldCorners(tempCorners);
            float contentMinX, contentMaxX;
            MinMaxX(tempCorners, out contentMinX, out contentMaxX);
            float contentVisualWidth = contentMaxX - contentMinX;
            float scrollPosition;
            if (contentVisualWidth > viewportVisualWidth)
            {

                // item
                itemRect.GetWorldCorners(tempCorners);
                float itemMinX, itemMaxX;
                MinMaxX(tempCorners, out itemMinX, out itemMaxX);
                scrollPosition = Mathf.Clamp01(((itemMinX + (itemMaxX - itemMinX) * itemHotspot) - contentMinX - viewportVisualWidth * .5f) / (contentVisualWidth - viewportVisualWidth));
            } else
            {
                scrollPosition = 0.5f;
            }
            return scrollPosition;
        }

        /// <summary>
        /// Returns normalized scroll coordinate that will put given rectangle in middle of the screen.
        /// This function takes into account skewed cameras (like in VR) by measuring world position of rectTransform.
        /// </summary>
        /// <param name="itemHotspot">Relative position of item that needs to be matched to viewport position [0, 1]</param>
        public static float GetNormalizedVerticalScrollPositionFor(this UnityEngine.UI.ScrollRect scrollRect, RectTransform itemRect, float itemHotspot = .5f)
        {
            // viewport
            scrollRect.viewport.GetWorldCorners(tempCorners);
            float viewportMinY, viewportMaxY;
            MinMaxY(tempCorners, out viewportMinY, out viewportMaxY);
            float viewportVisualHeight = viewportMaxY - viewportMinY;

            // content
            scrollRect.content.GetWorldCorners(tempCorners);
            float contentMinY, contentMaxY;
            MinMaxY(tempCorners, out contentMinY, out contentMaxY);
            float contentVisualHeight = contentMaxY - contentMinY;
            float normalisedPosition;
            if (contentVisualHeight > viewportVisualHeight)
            {

                // item
                itemRect.GetWorldCorners(tempCorners);
                float itemMinY, itemMaxY;
                MinMaxY(tempCorners, out itemMinY, out itemMaxY);
                normalisedPosition = Mathf.Clamp01(((itemMinY + (itemMaxY - itemMinY) * itemHotspot) - contentMinY - viewportVisualHeight * .5f) / (contentVisualHeight - viewportVisualHeight));
            } 
            else
            {
                normalisedPosition = 0.5f;
            }
            return normalisedPosition;
        }

        private static void MinMaxX(Vector3[] vecs, out float min, out float max)
        {
            min = max = vecs[0].x;
            for (int i = 1; i < vecs.Length; ++i)
            {
                Vector3 vec = vecs[i];
                if (vec.x < min)
                {
                    min = vec.x;
                }
                else if (vec.x > max)
                {
                    max = vec.x;
                }
            }
        }

        private static void MinMaxY(Vector3[] vecs, out float min, out float max)
        {
            min = max = vecs[0].y;
            for (int i = 1; i < vecs.Length; ++i)
            {
                Vector3 vec = vecs[i];
                if (vec.y < min)
                {
                    min = vec.y;
                }
                else if (vec.y > max)
                {
                    max = vec.y;
                }
            }
        }
    }
}
