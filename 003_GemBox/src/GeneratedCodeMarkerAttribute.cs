using System;
using System.Text;


[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
[global::System.AttributeUsage(global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Parameter, Inherited = false)]
internal sealed class GeneratedCodeMarkerAttribute : Attribute
{
}
