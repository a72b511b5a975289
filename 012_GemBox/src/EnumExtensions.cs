/// <summary>
/// Returns an enum value's name from a cache held once per enum type, or null when the value has no
/// entry.
/// </summary>
internal static class EnumExtensions
{
    public static string GetName<TEnum>(this TEnum value) where TEnum : struct, System.Enum =>
        EnumExtensions.EnumNameCache<TEnum>.Instance.Names.TryGetValue(value, out var result) ? result : default;

    private sealed class EnumNameCache<TEnum> where TEnum : struct, System.Enum
    {
        public readonly System.Collections.Generic.Dictionary<TEnum, string> Names;

        /// <summary>
        /// Created once for each TEnum through the generic static field.
        /// </summary>
        public static readonly EnumExtensions.EnumNameCache<TEnum> Instance = new();
    }
}
