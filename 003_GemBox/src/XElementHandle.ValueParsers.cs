/*
 * Holds four static, settable delegates that turn a string into a bool, int, long or double.
 */
using System;

partial struct XElementHandle {
    static class ValueParsers {
        public static Func<string, bool> BoolParser;
        public static Func<string, int> IntParser;
        public static Func<string, long> LongParser;
        public static Func<string, double> DoubleParser;
    }
}
