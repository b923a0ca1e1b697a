/*
 * Property-only symbol variable; it counts only on readable, writable properties.
 */
using System;

namespace com.torvinex.unityui
{
    [AttributeUsage(AttributeTargets.Property)]
    public class UISymbolProperty : SymbolVariable
    {
    }
}
