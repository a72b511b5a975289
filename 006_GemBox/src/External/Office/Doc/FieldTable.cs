/*
 * Reads field-character tables from a binary table stream and records, for each complete field,
 * the flags on its end character. These flags are keyed by the position of the field's begin
 * character. The constructor calls ReadFields once per story kind, with an offset and byte length
 * taken from the file information block, and fills one dictionary per story. ReadFields decodes
 * the positions, then the two-byte character entries, and pairs begin and end markers with a stack
 * so nested fields match innermost first.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace External.Office.Doc {
    internal class FieldTable {
        /// <summary>
        /// Holds one decoded two-byte entry: the type from the low five bits of the first byte, and
        /// the flags from the second byte.
        /// </summary>
        private class FieldCharacter {
            public byte CharacterType {
                get;
                set;
            }

            public FieldFlags Flags {
                get;
                set;
            }
        }

        internal class FieldFlags {
            /// <summary>
            /// Each property reads one bit of the byte, from bit 0 (Differ) up to bit 7 (HasSep).
            /// </summary>
            public FieldFlags(byte grffld) {
                this.Differ = (grffld & 0x1) != 0;
                this.ZombieEmbed = (grffld & 0x2) != 0;
                this.ResultsDirty = (grffld & 0x4) != 0;
                this.Edited = (grffld & 0x8) != 0;
                this.Locked = (grffld & 0x10) != 0;
                this.PrivateResult = (grffld & 0x20) != 0;
                this.Nested = (grffld & 0x40) != 0;
                this.HasSep = (grffld & 0x80) != 0;
            }

            public bool Differ { get; }
            public bool ZombieEmbed { get; }
            public bool ResultsDirty { get; }
            public bool Edited { get; }
            public bool Locked { get; }
            public bool PrivateResult { get; }
            public bool Nested { get; }
            public bool HasSep { get; }
        }

        public IDictionary<uint, FieldFlags> MainDocumentFields { get; } = new Dictionary<uint, FieldFlags>();
        public IDictionary<uint, FieldFlags> HeaderDocumentFields { get; } = new Dictionary<uint, FieldFlags>();
        public IDictionary<uint, FieldFlags> FootnoteDocumentFields { get; } = new Dictionary<uint, FieldFlags>();
        public IDictionary<uint, FieldFlags> CommentDocumentFields { get; } = new Dictionary<uint, FieldFlags>();
        public IDictionary<uint, FieldFlags> EndnoteDocumentFields { get; } = new Dictionary<uint, FieldFlags>();
        public IDictionary<uint, FieldFlags> TextboxDocumentFields { get; } = new Dictionary<uint, FieldFlags>();

        public FieldTable(FileInformationBlock fib, TableStream tableStream) {
            ReadFields(tableStream, fib.fcPlcfFldMom, fib.lcbPlcfFldMom, MainDocumentFields);
            ReadFields(tableStream, fib.fcPlcfFldHdr, fib.lcbPlcfFldHdr, HeaderDocumentFields);
            ReadFields(tableStream, fib.fcPlcfFldFtn, fib.lcbPlcfFldFtn, FootnoteDocumentFields);
            ReadFields(tableStream, fib.fcPlcfFldAtn, fib.lcbPlcfFldAtn, CommentDocumentFields);
            ReadFields(tableStream, fib.fcPlcfFldEdn, fib.lcbPlcfFldEdn, EndnoteDocumentFields);
            ReadFields(tableStream, fib.fcPlcfFldTxbx, fib.lcbPlcfFldTxbx, TextboxDocumentFields);
        }

        private static void ReadFields(TableStream tableStream, uint offset, uint length, IDictionary<uint, FieldFlags> fields) {
            // Tables shorter than four bytes are skipped, leaving the dictionary empty.
            if (length >= 4) {
                var structure = new BinaryStreamReader(tableStream);
                structure.BaseStream.Seek((long)offset, SeekOrigin.Begin);

                // The table holds n+1 four-byte positions and n two-byte entries, so 6n+4 bytes;
                // for example, 64 bytes gives 10 entries, and integer division drops any leftover
                // bytes.
                var cpCount = (length - 4) / 6;
                var cps = new List<uint>();
                for (int i = 0; i < cpCount; i++) {
                    cps.Add(structure.ReadUInt32());
                }
                // The last position has no matching entry and is read only to move past it.
                structure.ReadUInt32();

                var flds = new List<FieldCharacter>();
                for (int i = 0; i < cpCount; i++) {
                    byte characterByte = structure.ReadByte();
                    byte grffld = structure.ReadByte();

                    flds.Add(new FieldCharacter {
                        CharacterType = (byte)(characterByte & 0x1F),
                        Flags = new FieldFlags(grffld)
                    });
                }

                // Starts still open when the loop ends are never recorded.
                var fieldCps = new Stack<int>();
                for (int i = 0; i < cpCount; i++) {
                    switch (flds[i].CharacterType) {
                        // Type 0x13 marks a field start, and its index is pushed so the next end
                        // pops the innermost open field.
                        case 0x13: fieldCps.Push(i); break;
                        // Type 0x15 ends a field, and its flags are stored under the start's
                        // position. A repeated position overwrites the earlier value, an end with
                        // no open start is ignored, and other types are skipped.
                        case 0x15:
                            if (fieldCps.Count > 0) {
                                fields[cps[fieldCps.Pop()]] = flds[i].Flags;
                            }
                            break;
                    }
                }
            }
        }
    }
}
