/*
 * Attribute storing one byte flag on a class, delegate, interface, method or struct; one per
 * target and not inherited.
 */
namespace System.Runtime.CompilerServices
{
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Delegate | System.AttributeTargets.Interface | System.AttributeTargets.Method | System.AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableContextAttribute : System.Attribute
    {
        public NullableContextAttribute(byte flag)
        {
            Flag = flag;
        }
    }
}
