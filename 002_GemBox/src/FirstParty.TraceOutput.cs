/*
 * Holds one process-wide TextWriter that starts as TextWriter.Null, discarding output, until
 * SetWriter swaps it.
 */
using System.IO;

internal static class TraceOutput {
            private static TextWriter writer = TextWriter.Null;
            public static TextWriter GetWriter() {
                return writer;
            }
            public static void SetWriter(TextWriter value) {
                writer = value;
            }
        }
