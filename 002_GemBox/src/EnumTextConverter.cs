/// <summary>
/// Static entry points for parsing and formatting values of T as text. Each call forwards to the
/// shared EnumLookup&lt;T&gt; instance for that type, so the behaviour, including what happens on
/// unknown text, is defined there.
/// </summary>
internal static class EnumTextConverter
    {
        public static bool TryParse<T>(string text, out T value) => EnumLookup<T>.GetInstance().TryParse(text, out value);

        public static T Parse<T>(string text, T defaultValue) => EnumLookup<T>.GetInstance().Parse(text, defaultValue);

        public static T Parse<T>(string text) => EnumLookup<T>.GetInstance().Parse(text);

        public static bool TryFormat<T>(T value, out string text) => EnumLookup<T>.GetInstance().TryFormat(value, out text);

        public static string Format<T>(T value, string format) => EnumLookup<T>.GetInstance().Format(value, format);

        public static string Format<T>(T value) => EnumLookup<T>.GetInstance().Format(value);
    }
