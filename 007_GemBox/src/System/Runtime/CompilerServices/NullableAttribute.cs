/*
 * Attribute holding nullability flags as a byte array, built from one byte or a whole array.
 */
namespace System.Runtime.CompilerServices
{
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Event | System.AttributeTargets.Field | System.AttributeTargets.GenericParameter | System.AttributeTargets.Parameter | System.AttributeTargets.Property | System.AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableAttribute : System.Attribute
    {
        public NullableAttribute(byte flag)
        {
            // A single flag becomes a one-element array, so both constructors yield an array.
            NullableFlags = new byte[] { flag };
        }

        public NullableAttribute(byte[] flags)
        {
            // Assigns the caller's array directly, without copying or a null check.
            NullableFlags = flags;
        }
    }
}
