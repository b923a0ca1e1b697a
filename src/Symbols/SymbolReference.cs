/*
 * Rebuilds this object from a SymbolDefinition prefab loaded from Resources by SymbolName. Spawn
 * takes the prefab's children and copies its non-core components onto this object. It reuses
 * earlier spawned components of the same type and chooses field by field whether to overwrite
 * them, running SymbolPrePostSpawnable hooks around the copy. In the editor, LockChildren and
 * UnlockChildren hide and protect the spawned parts with hide flags. The
 * targetChildrenLocking/ChildrenLocked pair lets OnDrawGizmos reapply the wanted state after
 * deserialization.
 */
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
        /// <summary>
        /// The state most recently applied by LockChildren or UnlockChildren.
        /// </summary>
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

        /// <summary>
        /// The wanted lock state; OnDrawGizmos applies it whenever it differs from ChildrenLocked.
        /// </summary>
        private bool targetChildrenLocking
        {
            get;
            set;
        }
        /// <summary>
        /// Components that the last Spawn added or reused on this object; the next Spawn matches
        /// against this list.
        /// </summary>
        public List<Component> spawnedComponents;

        private void Start()
        {
            // Only in edit mode, so children become locked as soon as the object appears in the
            // editor.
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

        /// <summary>
        /// With hide false, spawned components stay visible in the inspector but can't be edited.
        /// </summary>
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
                        // Spawned components with symbol variables or spawn hooks stay editable;
                        // other spawned components are hidden and counted.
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

        /// <summary>
        /// Spawns the symbol named by SymbolName: its children replace those of an earlier spawn and its
        /// non-core components are copied onto this object. Fields take the definition's values, except the
        /// symbol variables of a component kept from an earlier spawn; a modifier locks or unlocks a field.
        /// </summary>
        public void Spawn()
        {
            SymbolDefinition definition = Resources.Load<SymbolDefinition>(SymbolName);
            if (definition == null)
            {
                Debug.LogError("SymbolReference: no symbol named " + SymbolName);
                return;
            }

            // Collects hook data before anything changes, so each spawnable can capture state that
            // the spawn will replace.
            var preSpawnData = new Dictionary<SymbolPrePostSpawnable, object>();
            foreach (SymbolPrePostSpawnable spawnable in GetComponents<SymbolPrePostSpawnable>())
            {
                preSpawnData[spawnable] = spawnable.PreSpawnSymbol();
            }

            GameObject instance = Instantiate(definition.gameObject);
            // Walks children in reverse, removing the old spawn's children before the new ones are
            // moved in.
            for (int i = transform.childCount - 1; i >= 0; --i)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            while (instance.transform.childCount > 0)
            {
                // Moving child 0 until none remain transfers every child, and passing false keeps
                // their local layout.
                instance.transform.GetChild(0).SetParent(transform, false);
            }

            List<Component> previous = spawnedComponents ?? new List<Component>();
            // Reads Modifiers from the clone rather than the definition, because Instantiate
            // remaps the stored component references to the clone, which is where source comes
            // from.
            List<SymbolVariableModifier> modifiers = instance.GetComponent<SymbolDefinition>().Modifiers;
            spawnedComponents = new List<Component>();
            foreach (Component source in instance.GetComponents<Component>())
            {
                if (SymbolUtils.IsCoreSymbolComponent(source))
                {
                    continue;
                }
                // The first leftover component of the exact same type is reused. Removing it means
                // two components of one type map to two different existing ones.
                Component target = previous.Find(c => c != null && c.GetType() == source.GetType());
                bool reused = target != null;
                previous.Remove(target);
                if (!reused)
                {
                    target = gameObject.AddComponent(source.GetType());
                }
                foreach (FieldInfo field in source.GetType().GetFields(SymbolUtils.VariableBindingFlags))
                {
                    // Skips readonly fields and any field that is neither public nor marked
                    // SerializeField.
                    if (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    SymbolVariableModifier modifier = modifiers.Find(m => m.Component == source && m.Field == field.Name);
                    SymbolModType modType = modifier != null ? modifier.Type : SymbolModType.NA;
                    // New components take every value. Reused ones keep their symbol-variable
                    // fields unless the field is locked, and have other fields overwritten unless
                    // the field is unlocked. For example, a reused [SymbolVariable] label keeps
                    // its local text, but with a Lock modifier it gets the definition's text.
                    if (!reused || modType == SymbolModType.Lock || (modType != SymbolModType.Unlock && !SymbolUtils.IsSymbolVariable(field)))
                    {
                        field.SetValue(target, field.GetValue(source));
                    }
                }
                spawnedComponents.Add(target);
            }
            // Components from the earlier spawn that had no type match this time are destroyed.
            previous.ForEach(Destroy);

            foreach (SymbolPrePostSpawnable spawnable in GetComponents<SymbolPrePostSpawnable>())
            {
                object data;
                // A spawnable that this spawn added had no entry, so it receives null data.
                preSpawnData.TryGetValue(spawnable, out data);
                spawnable.PostSpawnSymbol(data, instance);
            }
            // The clone, now without children, is destroyed only after PostSpawnSymbol has been
            // able to read it.
            Destroy(instance);
            foreach (SymbolPrePostSpawnable spawnable in GetComponents<SymbolPrePostSpawnable>())
            {
                spawnable.OnSymbolSpawned();
            }
            LockChildren();
        }

        private void SetChildHideFlags(HideFlags flags)
        {
            if (Application.isEditor)
            {
                Transform parent = transform;

                // Includes inactive descendants; the object's own Transform is skipped so only the
                // spawned hierarchy is hidden.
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
                // This leaves ChildrenLocked true while targetChildrenLocking is false, so the
                // next OnDrawGizmos sees a mismatch and calls UnlockChildren again.
                ChildrenLocked = true; // Don't ever lock when despawning
            }
        }
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
        }
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            // The mismatch makes the next editor OnDrawGizmos call LockChildren again after every
            // deserialization.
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
            // Leaving edit mode's hide flags cleared when the reference is removed in the editor.
            if (Application.isEditor && !Application.isPlaying)
            {
                this.UnlockChildren();
            }
        }
    }
}
