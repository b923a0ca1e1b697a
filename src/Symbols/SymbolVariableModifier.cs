/*
 * Per-field override naming a definition component, a field name and a lock mode.
 */
using System;
using UnityEngine;

namespace com.torvinex.unityui
{
    [Serializable]
    public class SymbolVariableModifier
    {
        public Component Component;
        public string Field;
        public SymbolModType Type;
    }
}
