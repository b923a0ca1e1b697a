// Stand-in for Unity (not Unity's code): the attributes, enums and callbacks that the library names.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        /// <summary>
        /// Only a single required type is accepted here; Unity's RequireComponent also has
        /// constructors taking two or three types.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public sealed class SerializeField : Attribute { }

    public sealed class HideInInspector : Attribute { }

    public sealed class ExecuteInEditMode : Attribute { }

    public sealed class SelectionBase : Attribute { }

    public sealed class Tooltip : Attribute
    {
        public readonly string tooltip;

        public Tooltip(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        NotEditable = 8,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3,
        LandscapeRight = 4,
    }

    public enum TextAnchor
    {
        MiddleCenter = 4,
    }

    public enum TextureFormat
    {
        ARGB32 = 5,
    }
}
