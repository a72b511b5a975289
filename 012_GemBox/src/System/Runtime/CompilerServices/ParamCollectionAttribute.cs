/*
 * Defines, in System.Runtime.CompilerServices, an inheritable parameter marker attribute with no
 * data that can be applied once, and is excluded from coverage and marked as non-user code.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]

    [AttributeUsageAttribute(
        AttributeTargets.Parameter,
        Inherited = true,
        AllowMultiple = false)]
    sealed class ParamCollectionAttribute : Attribute
    {
        public ParamCollectionAttribute() { }
    }
}
