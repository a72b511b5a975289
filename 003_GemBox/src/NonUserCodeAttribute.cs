/*
 * Attribute that can be repeated and is not inherited, applicable to assemblies, modules, types
 * and members. It passes its name to AttributeBase and is itself hidden from coverage and the
 * debugger.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage( AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Module | AttributeTargets.Property | AttributeTargets.Struct, AllowMultiple = true, Inherited = false )]
internal sealed class NonUserCodeAttribute : AttributeBase
{
	public NonUserCodeAttribute( string name ) : base( name )
	{
	}
}
