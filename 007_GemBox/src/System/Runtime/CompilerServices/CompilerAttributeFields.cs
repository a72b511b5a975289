// The fields the constructors of these compiler marker attributes set (their standard shape).
namespace System.Runtime.CompilerServices
{
    internal sealed partial class NullableAttribute
    {
        public readonly byte[] NullableFlags;
    }

    internal sealed partial class NullableContextAttribute
    {
        public readonly byte Flag;
    }

    internal sealed partial class RefSafetyRulesAttribute
    {
        public readonly int Version;
    }
}
