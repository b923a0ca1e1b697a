using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.unityui
{
    /// <summary>
    /// A symbol is special type of prefab that is designed to
    /// provide a re-usable component that behaves differently
    /// depending on where it is used.
    /// The prefab is essentially the definition (a blueprint), and can be modified
    /// to change the way referencers render. This way the definition has total
    /// control over their appearance, and where they are in
    /// their parent canvas.
    /// </summary>
    public sealed class SymbolDefinition : MonoBehaviour
    {
        public List<SymbolVariableModifier> Modifiers = new List<SymbolVariableModifier> ();
    }
}
