/*
 * Keeps a RectTransform at the size the symbol definition gave its root, for the width, height or
 * both. PostSpawnSymbol records the spawned clone's sizeDelta and applies it through ApplySize.
 * ApplySize can be called again later to restore the locked dimensions.
 */
using UnityEngine;

namespace com.torvinex.unityui
{
    [RequireComponent(typeof(RectTransform))]
    public class UILockedSizeSymbol : MonoBehaviour, SymbolPrePostSpawnable {
        public bool LockWidth = false;
        public bool LockHeight = false;

        /// <summary>
        /// Stored on the object so ApplySize still knows the definition's size after the clone is
        /// destroyed.
        /// </summary>
        [SerializeField, HideInInspector] Vector2 originalSize;

        public object PreSpawnSymbol() {
            return null;
        }

        public void PostSpawnSymbol(object data, GameObject tempSpawnedObject) {
            RectTransform rt = GetComponent<RectTransform>();
            RectTransform srt = tempSpawnedObject.GetComponent<RectTransform>();
            if (rt && srt) {
                originalSize = srt.sizeDelta;
                ApplySize();
            }
        }

        public void OnSymbolSpawned() {}

        public void ApplySize() {
            RectTransform rt = GetComponent<RectTransform>();
            if (rt) {
                Vector2 size = rt.sizeDelta;
                // A recorded size of zero or less is ignored. For example, with both locks set,
                // originalSize (200,0) and current size (150,80), the result is (200,80).
                if (LockWidth && originalSize.x > 0) {
                    size.x = originalSize.x;
                }
                if (LockHeight && originalSize.y > 0) {
                    size.y = originalSize.y;
                }
                rt.sizeDelta = size;
            }
        }

    }
}
