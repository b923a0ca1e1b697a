using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace com.torvinex.unityui
{
    /// <summary>
    /// Reference to a symbol. Spawns the specified symbol into the parent
    /// object. Also allows modification to the spawned components as specified
    /// in the SymbolDefinition.
    /// A component must have a SerializedField attribute and must not be readonly
    /// for this to be possible.
    /// </summary>
    [ExecuteInEditMode]
    [SelectionBase]
    public sealed class SymbolReference : MonoBehaviour, ISerializationCallbackReceiver
    {
        public bool ChildrenLocked
        {
            get;
            private set;
        }
        public int NumComponentsHidden
        {
            get;
            private set;
        }

        public string SymbolName;

        private bool targetChildrenLocking
        {
            get;
            set;
        }
        public List<Component> spawnedComponents;

        private void Start()
        {
            bool editorMode = Application.isEditor && !Application.isPlaying;
            if (editorMode)
            {
                LockChildren();
            }
        }

        public void UnlockChildren()
        {
            if (Application.isEditor)
            {
                ChildrenLocked = false;
                targetChildrenLocking = false;
                SetChildHideFlags(HideFlags.None);
                NumComponentsHidden = 0;
                foreach (Component comp in GetComponents<Component>())
                {
                    if (comp)
                    {
                        comp.hideFlags = HideFlags.None;
                    }
                }
            }
        }

        public void LockChildren(bool hide = true)
        {
            if (Application.isEditor)
            {
                ChildrenLocked = true;
                targetChildrenLocking = true;
                SetChildHideFlags(HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable);
                NumComponentsHidden = 0;
                foreach (Component comp in GetComponents<Component>())
                {
                    if (comp)
                    {
                        if (spawnedComponents != null && spawnedComponents.Contains(comp) && !SymbolUtils.HasSymbolFeatures(comp))
                        {
                            NumComponentsHidden++;
                            if (hide)
                            {
                                comp.hideFlags = HideFlags.HideInInspector;
                            }
                            else
                            {
                                comp.hideFlags = HideFlags.NotEditable;
                            }
                        }
                        else
                        {
                            comp.hideFlags = HideFlags.None;
                        }
                    }
                }
            }
        }

        private void SetChildHideFlags(HideFlags flags)
        {
            if (Application.isEditor)
            {
                Transform parent = transform;

                Transform[] transforms = GetComponentsInChildren<Transform>(true);
                foreach (Transform item in transforms)
                {
                    if (item != parent)
                    {
                        item.hideFlags = flags;
                    }
                }
            }
        }

        public static BindingFlags VariableBindingFlags()
        {
            return BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        }

        public void OnDespawned()
        {
            if (Application.isEditor)
            {
                UnlockChildren();
                ChildrenLocked = true; // Don't ever lock when despawning
            }
        }
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
        }
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            ChildrenLocked = false;
            targetChildrenLocking = true;
        }
        private void OnDrawGizmos()
        {
            if (Application.isEditor)
            {
                if (targetChildrenLocking != ChildrenLocked)
                {
                    if (targetChildrenLocking)
                    {
                        LockChildren();
                    }
                    else
                    {
                        UnlockChildren();
                    }
                }
            }
        }
        private void OnDestroy()
        {
            if (Application.isEditor && !Application.isPlaying)
            {
                this.UnlockChildren();
            }
        }
    }
}
