/// <summary>
/// Tag for methods, properties and fields that may be applied several times per member;
/// TagAttributeBase stores the value.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
[System.AttributeUsageAttribute(System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
internal sealed class MemberTagAttribute : TagAttributeBase
{
    public MemberTagAttribute(string tagValue) : base(tagValue)
    {
    }
}
