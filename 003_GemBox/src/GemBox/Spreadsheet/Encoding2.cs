/*
 * Chains encodings into a lookup tree in which each instance resolves a byte-segment key locally
 * and, on a miss, asks its parent. Two maps are searched along two separate chains: the inherited
 * items map for forward lookups and localSymbols for reverse ones. Owner, options and the global
 * flag are only stored and returned.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
    using System.Diagnostics;

    internal class Encoding2 : ChainedLookup2<int>
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly System.Collections.Generic.IDictionary<GemBox.Spreadsheet.ByteSegment, int> localSymbols;
        private readonly EncodingOwner owner;
        private readonly CMap options;
        private readonly bool isGlobal;
        /// <summary>
        /// Null marks the root, and both lookups stop there and report -1.
        /// </summary>
        private readonly GemBox.Spreadsheet.Encoding2 parent;
        public Encoding2(EncodingOwner owner, CMap options, bool isGlobal, GemBox.Spreadsheet.Encoding2 parent, ByteRange[] ranges, System.Collections.Generic.IDictionary<GemBox.Spreadsheet.ByteSegment, int> items, System.Collections.Generic.IDictionary<GemBox.Spreadsheet.ByteSegment, int> localSymbols) : base(ranges, items) {
            this.owner = owner;
            this.options = options;
            this.isGlobal = isGlobal;
            this.parent = parent;
            this.localSymbols = localSymbols;
        }

        public EncodingOwner Owner() {
            return this.owner;
        }

        public CMap Options() {
            return this.options;
        }

        public bool IsGlobal() {
            return this.isGlobal;
        }

        public GemBox.Spreadsheet.Encoding2 Parent() {
            return this.parent;
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected override ChainedLookup2<int> CreateParent() {
            return this.Parent();
        }

        /// <summary>
        /// Checks items first and then recurses up the chain, so a key defined at several levels
        /// resolves to the nearest one. When no level has the key, index is -1 and the result is
        /// false.
        /// </summary>
        public override bool TryGetNextIndex(GemBox.Spreadsheet.ByteSegment key, out int index) {
            if (this.items.TryGetValue(key, out index)) {
                return true;
            } else {
                ChainedLookup2<int> parentLookup = this.CreateParent();
                if (parentLookup != null) {
                    return parentLookup.TryGetNextIndex(key, out index);
                } else {
                    index = -1;
                    return false;
                }
            }
        }

        /// <summary>
        /// Searches localSymbols rather than items and climbs through Parent directly, so the
        /// reverse search never consults any items map.
        /// </summary>
        public override bool TryGetPreviousIndex(GemBox.Spreadsheet.ByteSegment key, out int index) {
            if (this.localSymbols.TryGetValue(key, out index)) {
                return true;
            } else {
                GemBox.Spreadsheet.Encoding2 parentEncoding = this.Parent();
                if (parentEncoding != null) {
                    return parentEncoding.TryGetPreviousIndex(key, out index);
                } else {
                    index = -1;
                    return false;
                }
            }
        }
    }
}
