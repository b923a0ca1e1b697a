/*
 * Attribute marking fields or properties as symbol variables, detected through reflection.
 */
using System;

namespace com.torvinex.unityui
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SymbolVariable : Attribute
    {
        public string SerializedPath;
    }
}
