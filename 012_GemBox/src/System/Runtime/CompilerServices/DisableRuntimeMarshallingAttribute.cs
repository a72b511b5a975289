/*
 * Defines, in System.Runtime.CompilerServices, a marker attribute with no data that can be applied
 * once, only to an assembly, and is excluded from coverage and marked as non-user code.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]

    [AttributeUsageAttribute(
        AttributeTargets.Assembly,
        AllowMultiple = false)]
    sealed class DisableRuntimeMarshallingAttribute : Attribute
    {
        public DisableRuntimeMarshallingAttribute() { }
    }
}
