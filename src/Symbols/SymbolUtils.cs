/*
 * Reflection helpers that Spawn and LockChildren use to skip core components and find
 * symbol-variable members. A component counts as having symbol features if it implements the spawn
 * hooks or carries a SymbolVariable attribute, including the UISymbolField and UISymbolProperty
 * subclasses, since the attribute lookup matches derived types.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace com.torvinex.unityui {
    public static class SymbolUtils {
        public static readonly Type SymbolVariableType = typeof (SymbolVariable);
        public static readonly BindingFlags VariableBindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        
        public static bool HasSymbolFeatures(Component c) {
            return c && (c is SymbolPrePostSpawnable || HasSymbolVariableAttributes(c));
        }

        public static bool HasSymbolVariableAttributes(Component c) {
            if (!c) {
                return false;
            }
            Type type = c.GetType();
            return Array.Exists(type.GetFields(VariableBindingFlags), IsSymbolVariable)
                || Array.Exists(type.GetProperties(VariableBindingFlags), IsSymbolVariable);
        }

        public static bool IsSymbolVariable(FieldInfo field) {
            return field != null && field.GetCustomAttributes(SymbolVariableType, true).Length > 0;
        }

        public static bool IsSymbolVariable(PropertyInfo property) {
            // Properties count only when both readable and writable.
            return property != null && property.CanRead && property.CanWrite && property.GetCustomAttributes(SymbolVariableType, true).Length > 0;
        }

        /// <summary>
        /// Components that Spawn never copies onto the referencing object.
        /// </summary>
        public static bool IsCoreSymbolComponent(Component obj) {
            return obj is Transform
                || obj is SymbolReference
                || obj is SymbolDefinition;
        }
    }
}
