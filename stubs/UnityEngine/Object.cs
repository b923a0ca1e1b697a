// Stand-in for Unity (not Unity's code): UnityEngine.Object, with Destroy, DontDestroyOnLoad and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }
        public HideFlags hideFlags { get; set; }

        // A destroyed object counts as null, as in Unity.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return a ? ReferenceEquals(a, b) : !b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine.pendingDestroys.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Any GameObject is flagged, a child as well, with none of Unity's check that the
            // object is at the root of its scene.
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.dontDestroyOnLoad = true;
        }

        /// <summary>
        /// Clones the hierarchy with its components' public and [SerializeField] fields;
        /// references into the hierarchy point at the clones.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    (pair.Key as ISerializationCallbackReceiver)?.OnBeforeSerialize();
                    CopyFields(pair.Key, pair.Value, typeof(Component), map);
                    (pair.Value as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                }
                else if (pair.Key != source)
                {
                    ((GameObject)pair.Value).activeSelfValue = ((GameObject)pair.Key).activeSelf;
                }
            }
            clone.name = source.name + "(Clone)";
            clone.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.activeSelfValue = false;
            map[source] = go;
            go.AddComponent(source.transform.GetType());
            go.transform.SetParent(parent, false);
            foreach (Component c in source.components)
            {
                map[c] = c is Transform ? go.transform : go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Type stopAt, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != stopAt; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // [NonSerialized] is not checked, so a public field marked with it is copied
                    // here, while Unity's Instantiate leaves it as the new component's
                    // initializers set it.
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    {
                        f.SetValue(target, CloneValue(f.GetValue(source), map));
                    }
                }
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object && map.TryGetValue((Object)value, out mapped))
            {
                return mapped;
            }
            if (value is IList list)
            {
                IList copy = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType());
                for (int i = 0; i < list.Count; ++i)
                {
                    if (value is Array)
                    {
                        copy[i] = CloneValue(list[i], map);
                    }
                    else
                    {
                        copy.Add(CloneValue(list[i], map));
                    }
                }
                return copy;
            }
            if (value != null && !(value is string) && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(value.GetType());
                CopyFields(value, copy, typeof(object), map);
                return copy;
            }
            // A null array, list or serializable-class field stays null here; Unity's serializer
            // would give the clone an empty collection or a new instance.
            return value;
        }
    }
}
