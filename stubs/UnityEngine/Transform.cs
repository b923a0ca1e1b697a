// Stand-in for Unity (not Unity's code): Transform and RectTransform, positions only (no rotation or scale).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        [field: SerializeField]
        public virtual Vector3 localPosition { get; set; }

        public Vector3 position
        {
            // World position is the sum of the parents' local positions with no rotation or scale
            // applied, unlike Unity, which passes it through each parent's full transform.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            // A root object always gives 0 in this stub, while Unity gives its index among the
            // scene's root objects; likewise SetSiblingIndex below does nothing for a root, where
            // Unity reorders the scene's roots.
            return parent == null ? 0 : parent.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
                parent.children.Insert(Mathf.Clamp(index, 0, parent.children.Count), this);
            }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (this.parent != null)
            {
                this.parent.children.Remove(this);
            }
            this.parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            // Only the world position is kept when worldPositionStays is true; Unity also keeps
            // world rotation and scale.
            if (worldPositionStays)
            {
                position = world;
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                gameObject.ActivationChanged(!wasActive);
            }
        }

        internal void TakePlaceOf(Transform old)
        {
            parent = old.parent;
            if (parent != null)
            {
                parent.children[parent.children.IndexOf(old)] = this;
            }
            children.AddRange(old.children);
            children.ForEach(child => child.parent = this);
            localPosition = old.localPosition;
            old.destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        [field: SerializeField]
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        [field: SerializeField]
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        [field: SerializeField]
        public Vector2 anchoredPosition { get; set; }
        [field: SerializeField]
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        [field: SerializeField]
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        // The size of the rect: the parent's size between the anchors, plus sizeDelta.
        private Vector2 Size
        {
            get
            {
                RectTransform p = parent as RectTransform;
                return (p == null ? Vector2.zero : Vector2.Scale(p.Size, anchorMax - anchorMin)) + sizeDelta;
            }
        }

        // The pivot's place when anchoredPosition is zero, in the parent's space (origin at the parent's pivot).
        private Vector2 AnchorReference
        {
            get
            {
                RectTransform p = parent as RectTransform;
                Vector2 anchor = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
                return p == null ? Vector2.zero : Vector2.Scale(p.Size, anchor - p.pivot);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 p = AnchorReference + anchoredPosition;
                return new Vector3(p.x, p.y, base.localPosition.z);
            }
            set
            {
                anchoredPosition = (Vector2)value - AnchorReference;
                base.localPosition = new Vector3(0, 0, value.z);
            }
        }

        /// <summary>Bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Vector3 p = position;
            Vector2 min = (Vector2)p - Vector2.Scale(pivot, Size);
            Vector2 max = min + Size;
            fourCornersArray[0] = new Vector3(min.x, min.y, p.z);
            fourCornersArray[1] = new Vector3(min.x, max.y, p.z);
            fourCornersArray[2] = new Vector3(max.x, max.y, p.z);
            fourCornersArray[3] = new Vector3(max.x, min.y, p.z);
        }
    }
}
