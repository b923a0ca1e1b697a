/*
 * Field-only symbol variable attribute; reflection treats it as SymbolVariable.
 */
using System;

namespace com.torvinex.unityui
{
    [AttributeUsage(AttributeTargets.Field)]
    public class UISymbolField : SymbolVariable
    {
    }
}
