/// <summary>
/// Builds the text of error messages about values that fall outside limits. Most public methods
/// pass their own resolved label to FormatRange, which joins fixed resolved fragments with that
/// label, the value and the limit. FormatPair builds a similar message from the value and limit
/// alone, and FormatList joins a sequence of items under a name.
/// </summary>
internal abstract class ErrorMessages : MessageFormatter
    {
        protected ErrorMessages() { }

        /// <summary>
        /// The name and the joined items fill a resolved template through FormatInvariant, so the
        /// template step does not depend on the current culture.
        /// </summary>
        public static string FormatList(string name, System.Collections.Generic.IEnumerable<string> items) => FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898124149), new object[] { name, FormatHelpers.JoinItems(items, ResourceStrings.ResolveString(1898437567), false) });

        public static string FormatOffset(int value, int limit) => FormatRange(value, limit, ResourceStrings.ResolveString(1898124196));

        public static string FormatLength(int value, int limit) => FormatRange(value, limit, ResourceStrings.ResolveString(1898124249));

        public static string FormatPosition(int value, int limit) => FormatRange(value, limit, ResourceStrings.ResolveString(1898124242));

        public static string FormatSize(int value, int limit) => FormatRange(value, limit, ResourceStrings.ResolveString(1898124235));

        public static string FormatIndex(int value, int limit) => FormatRange(value, limit, ResourceStrings.ResolveString(1898161030));

        public static string FormatCount(int value, int limit) => FormatRange(value, limit, ResourceStrings.ResolveString(1898124277));

        public static string FormatPair(int value, int limit) => $"{ResourceStrings.ResolveString(1898124263)}{value}{ResourceStrings.ResolveString(1898123304)}{limit}{ResourceStrings.ResolveString(1898442050)}";

        public static string FormatStart(int value, int limit) => FormatRange(value, limit, ResourceStrings.ResolveString(1898123359));

        public static string FormatEnd(int value, int limit) => FormatRange(value, limit, ResourceStrings.ResolveString(1898285010));

        /// <summary>
        /// The interpolation gives no explicit culture, so value and limit are formatted with the
        /// current culture's number settings, including the negative sign.
        /// </summary>
        static string FormatRange(int value, int limit, string name) => $"{ResourceStrings.ResolveString(1898123332)}{name}{ResourceStrings.ResolveString(1898123380)}{value}{ResourceStrings.ResolveString(1898123365)}{limit}{ResourceStrings.ResolveString(1898442050)}";
    }
