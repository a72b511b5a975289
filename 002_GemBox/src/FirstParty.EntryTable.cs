/*
 * Reads a table from a stream as a value from gf.jna followed by as many IntRect entries as its
 * jmx() returns, then keeps both for read-only access.
 */
using System.IO;
using System.Collections.Generic;

internal sealed class EntryTable {
            private readonly gf header;
            private readonly IReadOnlyList<IntRect> entries;

            private EntryTable(
                gf tableHeader,
                IReadOnlyList<IntRect> tableEntries
            ) {
                header = tableHeader;
                entries = tableEntries;
            }

            public gf GetHeader() {
                return header;
            }

            public IReadOnlyList<IntRect> GetEntries() {
                return entries;
            }

            /// <summary>
            /// The stream must sit at the table's start; entries are read back to back right after
            /// the header, and a count of 0 gives an empty list.
            /// </summary>
            public static EntryTable Read(Stream stream) {
                var tableHeader = gf.jna(stream);
                var list = new List<IntRect>();
                for (var i = 0; i < tableHeader.jmx(); i++) {
                    list.Add(IntRect.Read(stream));
                }
                return new EntryTable(tableHeader, list);
            }
        }
