/// <summary>
/// True when every bit in flags is also set in value; zero flags always passes.
/// </summary>
internal static class EnumHelper
{
    public static bool HasAllFlags(this AllocationMode value, AllocationMode flags)
    {
        return (value & flags) == flags;
    }
}
