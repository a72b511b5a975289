/// <summary>
/// Opens the embedded resource that a CMapResourceAttribute names for an enum value, looking the
/// attribute up in a cache held by a generic nested class for each enum type.
/// </summary>
internal static class EnumResourceExtensions
    {
        public static System.IO.Stream ToResourceStream<TEnum>(this TEnum value) where TEnum : struct, System.Enum
        {
            // A value with no entry, or with a null entry, produces null rather than an exception.
            if (!EnumResourceCache<TEnum>.Instance.entries.TryGetValue(value, out var attribute) || attribute == null)
                return null;
            
            // The resource is looked up in the assembly that declares the enum, using the
            // attribute's namespace and file name.
            return ResourceLoader2.OpenResource(typeof(TEnum).Assembly, attribute.GetNamespace(), attribute.GetFileName());

        }

        sealed class EnumResourceCache<TEnum> where TEnum : struct, System.Enum
        {
            public readonly System.Collections.Generic.IDictionary<TEnum, CMapResourceAttribute> entries;
            public readonly static EnumResourceCache<TEnum> Instance = new EnumResourceCache<TEnum>();
        }
    }
