/*
 * Keeps a RectTransform's anchored position over a point in the world. The target is either a
 * Transform or a fixed world position, and only one of the two is set at a time. UpdateTracking
 * runs on Start, OnEnable, each Track call and every LateUpdate. It adds WorldOffset, converts the
 * point through the root UI with a camera, and then adds ScreenOffset. When neither target
 * remains, the object destroys itself.
 */
using UnityEngine;

namespace com.torvinex.unityui {
    [RequireComponent(typeof(RectTransform))]
    public class SAUIWorldTracker : MonoBehaviour {

        [SerializeField]
        protected Transform TrackingTransform;
        protected Vector3? TrackingWorldPosition;

        /// <summary>RootUI instance, falls back to SARootUI.Instance</summary>
        [Tooltip("RootUI instance, falls back to SARootUI.Instance")]
        public SARootUI Root;
        /// <summary>Camera to use. Falls back to Camera.main</summary>
        [Tooltip("Camera to use. Falls back to Camera.main")]
        public Camera Cam;
        public Vector3 WorldOffset;
        public Vector2 ScreenOffset;

        private RectTransform rectTransform;

        protected virtual void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        public virtual void Track(Vector3 worldPosition, Vector2 screenOffset)
        {
            // Clears the Transform target so the fixed position takes precedence.
            TrackingTransform = null;
            TrackingWorldPosition = worldPosition;
            ScreenOffset = screenOffset;
            UpdateTracking();
        }

        public virtual void Track(Transform worldTransform, Vector2 screenOffset, Vector3 worldOffset)
        {
            TrackingWorldPosition = null;
            TrackingTransform = worldTransform;
            WorldOffset = worldOffset;
            ScreenOffset = screenOffset;
            UpdateTracking();
        }

        protected virtual void LateUpdate()
        {
            // A destroyed Transform compares as false, so losing the tracked object with no fixed
            // position triggers OnTrackingTransformLost.
            if (!TrackingTransform && !TrackingWorldPosition.HasValue)
            {
                OnTrackingTransformLost();
                return;
            }

            UpdateTracking();
        }

        /// <summary>
        /// Subclasses can override this to keep the object alive instead of destroying it.
        /// </summary>
        protected virtual void OnTrackingTransformLost()
        {
            Destroy(gameObject);
        }

        protected virtual void Start()
        {
            UpdateTracking();
        }

        protected virtual void OnEnable()
        {
            UpdateTracking();
        }

        public virtual void UpdateTracking()
        {
            // Falls back to SARootUI.InternalInstance; if that is also null, the position is left
            // unchanged.
            if (Root == null)
            {
                Root = SARootUI.InternalInstance;
            }
            if (Root == null)
            {
                return;
            }

            Vector3 position;
            if (TrackingTransform)
            {
                position = TrackingTransform.position + this.WorldOffset;
            } else if (TrackingWorldPosition.HasValue)
            {
                position = TrackingWorldPosition.Value + WorldOffset;
            } else
            {
                return;
            }

            // For example, a Transform at (0,1,0) with WorldOffset (0,0.5,0) converts (0,1.5,0).
            // If that maps to anchor (100,200), a ScreenOffset of (0,20) places the rect at
            // (100,220).
            Vector2 screenPosition = Root.WorldToScreenAnchor(position, Cam ? Cam : Camera.main);
            this.rectTransform.anchoredPosition = screenPosition + this.ScreenOffset;
        }
    }
}
