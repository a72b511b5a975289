/*
 * Marker attribute with no members for methods, properties and parameters. It is not inherited, so
 * only its presence on the member itself matters.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Parameter, Inherited = false)]
internal sealed class UnanalyzedAttribute : Attribute
{
}
