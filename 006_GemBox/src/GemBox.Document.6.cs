    /// <summary>
    /// Groups small independent helpers that share no state with each other. Some adapt calls:
    /// object-typed filter calls are cast to float arrays, XML text becomes ulong values, raw
    /// integers become unit values, and a URI yields a stream. Others keep lookup data:
    /// dash-pattern tables, a compound-file reader with three fixed-length byte blocks, and
    /// memory-pool limits. Import and parsing code covers header and footer content, a four-value
    /// style property, a region record and barcode text. Order matters inside several types: static
    /// tables depend on initialization order, BinaryDocumentReader closes a stream only after
    /// OpenFile marks it loaded, and FreezableList2 copies its storage before its first write.
    /// </summary>
    internal abstract class SampleBlockFilter : global::Edge {
        public abstract void ProcessForward(float[] source, int sourceOffset, int count, int step, float[] first, int firstOffset, int firstStep, float[] second, int secondOffset, int secondStep);
        
        public abstract void ProcessInverse(float[] source, int sourceOffset, int count, int step, float[] first, int firstOffset, int firstStep, float[] second, int secondOffset, int secondStep);
        
        protected SampleBlockFilter() {
        }
        
        /// <summary>
        /// Fixed at 4 for every subclass; no instance state is consulted.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        public override int ChannelCount() {
            return 4;
        }
        
        /// <summary>
        /// Each array argument is cast to float[], so an array of another element type throws
        /// InvalidCastException before any work, while null passes through the cast unchanged to
        /// the typed overload.
        /// </summary>
        public override void ProcessForward(object source, int sourceOffset, int count, int step, object first, int firstOffset, int firstStep, object second, int secondOffset, int secondStep) {
            this.ProcessForward(((float[])(source)), sourceOffset, count, step, ((float[])(first)), firstOffset, firstStep, ((float[])(second)), secondOffset, secondStep);
        }
        
        /// <summary>
        /// Mirrors the forward overload: the same three casts, forwarding to the typed inverse.
        /// </summary>
        public override void ProcessInverse(object source, int sourceOffset, int count, int step, object first, int firstOffset, int firstStep, object second, int secondOffset, int secondStep) {
            this.ProcessInverse(((float[])(source)), sourceOffset, count, step, ((float[])(first)), firstOffset, firstStep, ((float[])(second)), secondOffset, secondStep);
        }
    }
    
    /// <summary>
    /// Resource backed only by a Uri: its name, stream and timestamp are each derived from the
    /// stored Uri at call time, and nothing is cached.
    /// </summary>
    internal sealed class UriResource : global::ResourceSource {
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly global::System.Uri uri;
        
        internal UriResource(global::System.Uri uri) {
            this.uri = uri;
        }
        
        [global::System.Runtime.CompilerServices.SpecialName()]
        internal override global::System.Uri GetUri() {
            return this.uri;
        }
        
        /// <summary>
        /// The name is whatever UriHelper2.GetUriExtension returns for the stored Uri, recomputed
        /// on each call.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        internal override string GetName() {
            return global::UriHelper2.GetUriExtension(this.uri);
        }
        
        [global::System.Runtime.CompilerServices.SpecialName()]
        internal override global::System.DateTime GetLastModified() {
            // No modification time is tracked for a Uri, so the result is always derived from
            // DateTime.MinValue.
            global::System.DateTime time;
            time = global::System.DateTime.MinValue;
            return time.ToUniversalTime();
        }
        
        internal override global::System.IO.Stream OpenStream() {
            // WebRequest.Create picks a handler by URI scheme and throws NotSupportedException for
            // an unregistered one, and GetResponse blocks until the response arrives. Only the
            // response stream is returned, so the caller owns it and must close it.
            return global::System.Net.WebRequest.Create(this.uri).GetResponse().GetResponseStream();
        }
    }
    
    internal static class DashPatterns {
        
        /// <summary>
        /// Declared before the preset arrays because static initializers run in textual order;
        /// placed below them, the arrays would capture its unassigned default.
        /// </summary>
        private static readonly global::WeightedVector EmptyDash = new global::WeightedVector(new double[] {
                    0,
                    1}, 0);
        
        /// <summary>
        /// 15 entries indexed by preset number; slots 2 and 8 through 14 hold
        /// default(WeightedVector), and slots 0 and 1 both reuse EmptyDash.
        /// </summary>
        public static readonly global::WeightedVector[] PrimaryDashPresets = new global::WeightedVector[] {
                EmptyDash,
                EmptyDash,
                default(global::WeightedVector),
                new global::WeightedVector(new double[] {
                            1,
                            1}, 0),
                new global::WeightedVector(new double[] {
                            5,
                            1}, 0),
                new global::WeightedVector(new double[] {
                            3,
                            3}, 0),
                new global::WeightedVector(new double[] {
                            10,
                            4,
                            4,
                            4}, 0),
                new global::WeightedVector(new double[] {
                            10,
                            4,
                            4,
                            4,
                            4,
                            4}, 0),
                default(global::WeightedVector),
                default(global::WeightedVector),
                default(global::WeightedVector),
                default(global::WeightedVector),
                default(global::WeightedVector),
                default(global::WeightedVector),
                default(global::WeightedVector)};
        
        /// <summary>
        /// 8 entries; slots 1, 2 and 7 hold default(WeightedVector), and slot 0 reuses EmptyDash.
        /// </summary>
        public static readonly global::WeightedVector[] SecondaryDashPresets = new global::WeightedVector[] {
                EmptyDash,
                default(global::WeightedVector),
                default(global::WeightedVector),
                new global::WeightedVector(new double[] {
                            2,
                            2}, 0),
                new global::WeightedVector(new double[] {
                            8,
                            4}, 0),
                new global::WeightedVector(new double[] {
                            8,
                            2,
                            2,
                            2}, 0),
                new global::WeightedVector(new double[] {
                            6,
                            2,
                            2,
                            2,
                            2,
                            2}, 0),
                default(global::WeightedVector)};
        
        /// <summary>
        /// 11 entries chosen by GetDashPattern's index, so the valid range is 0 to 10; entry 0 is
        /// default(WeightedVector).
        /// </summary>
        private static readonly global::WeightedVector[] BaseDashPatterns = new global::WeightedVector[] {
                default(global::WeightedVector),
                new global::WeightedVector(new double[] {
                            1,
                            3}, 0),
                new global::WeightedVector(new double[] {
                            4,
                            3}, 0),
                new global::WeightedVector(new double[] {
                            4,
                            3,
                            1,
                            3}, 0),
                new global::WeightedVector(new double[] {
                            8,
                            3}, 0),
                new global::WeightedVector(new double[] {
                            8,
                            3,
                            1,
                            3}, 0),
                new global::WeightedVector(new double[] {
                            8,
                            3,
                            1,
                            3,
                            1,
                            3}, 0),
                new global::WeightedVector(new double[] {
                            1,
                            1}, 0),
                new global::WeightedVector(new double[] {
                            3,
                            1}, 0),
                new global::WeightedVector(new double[] {
                            3,
                            1,
                            1,
                            1}, 0),
                new global::WeightedVector(new double[] {
                            3,
                            1,
                            1,
                            1,
                            1,
                            1}, 0)};
        
        /// <summary>
        /// Must stay after BaseDashPatterns, because ConvertAll reads that array during type
        /// initialization. It builds a parallel 11-entry array with Widen applied to each element,
        /// so an index picks matching entries in both tables.
        /// </summary>
        private static readonly global::WeightedVector[] WidenedDashPatterns = global::System.Array.ConvertAll<global::WeightedVector, global::WeightedVector>(BaseDashPatterns, new global::System.Converter<global::WeightedVector, global::WeightedVector>(pattern => pattern.Widen()));
        
        /// <summary>
        /// Three cases. With no custom pattern, the index chooses from BaseDashPatterns for a Flat
        /// cap and from WidenedDashPatterns for any other cap. A custom pattern is widened only for
        /// a Round cap and is otherwise wrapped unchanged. The index is read only in the first case
        /// and is not range checked, so a value outside 0 to 10 throws IndexOutOfRangeException.
        /// Example: index 2 with Flat returns the {4,3} entry, and index 2 with Round returns its
        /// widened copy.
        /// </summary>
        public static global::WeightedVector GetDashPattern(int index, double[] customPattern, global::CapKind cap) {
            if ((customPattern == null)) {
                return ((cap == global::CapKind.Flat) ? BaseDashPatterns : WidenedDashPatterns)[index];
            }
            if ((cap == global::CapKind.Round)) {
                return new global::WeightedVector(customPattern, 0).Widen();
            }
            return new global::WeightedVector(customPattern, 0);
        }
    }
    
    /// <summary>
    /// Imports one header or footer part into a given BlockCollection, then records which imported
    /// items are not enabled in the feature flags.
    /// </summary>
    internal sealed class HeaderFooterBuilder : global::ContentImporter {
        
        private readonly global::GemBox.Document.BlockCollection blocks;
        
        public HeaderFooterBuilder(global::DocumentPartLoader loader, global::GemBox.Document.BlockCollection blocks) : 
                base(loader, int.MaxValue) {
            this.blocks = blocks;
        }
        
        /// <summary>
        /// BeginBlocks points the block buffer at this builder's collection before the base import
        /// runs, and EndBlocks ends that afterwards. There is no finally block, so if base.Import2
        /// throws, EndBlocks does not run.
        /// </summary>
        public override void Import2(global::ElementReader2 reader, string partName) {
            this.GetBlockBuffer().BeginBlocks(this.blocks);
            base.Import2(reader, partName);
            this.GetBlockBuffer().EndBlocks();
        }
        
        /// <summary>
        /// Walks GetBlocks and collects each item whose resolved part name is missing from the
        /// feature flags or is mapped to false. The ItemList2 is created lazily on the first such
        /// item and stored at once on the parent HeaderFooter's PendingItems, so later AddItem
        /// calls fill the list already attached there. If the collection's parent is not a
        /// HeaderFooter, the method returns at that first item without attaching or completing
        /// anything, though the finally block still disposes the enumerator. Complete runs only
        /// when at least one item was collected.
        /// </summary>
        protected override void FinishImport() {
            global::ItemList2 items = default(global::ItemList2);
            global::System.Collections.Generic.IEnumerator<global::FontKey4> enumerator;
            enumerator = this.GetBlocks().GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    global::FontKey4 item;
                    bool included;
                    item = enumerator.Current;
                    if (((this.GetFeatureFlags().TryGetValue(global::DocumentPartLoader.ResolvePartName(item), out included) == false) 
                                || (included == false))) {
                        if ((items == null)) {
                            global::GemBox.Document.HeaderFooter headerFooter = default(global::GemBox.Document.HeaderFooter);
                            headerFooter = (this.blocks.GetParent() as global::GemBox.Document.HeaderFooter);
                            if ((headerFooter == null)) {
                                return;
                            }
                            headerFooter.PendingItems = items = new global::ItemList2();
                        }
                        items.AddItem(item);
                    }
                }
            }
            finally {
                if ((enumerator != null)) {
                    enumerator.Dispose();
                }
            }
            if ((items != null)) {
                items.Complete();
            }
        }
    }
    
    /// <summary>
    /// Opens and saves a compound binary file through CompoundFileReader and CompoundFileWriter,
    /// each of which is given this instance. It also holds an issues store, two version fields and
    /// three fixed-length byte blocks.
    /// </summary>
    internal sealed class BinaryDocumentReader : global::System.IDisposable {
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::CompoundFileReader reader;
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Storage issues;
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ushort versionCode = ((ushort)(62));
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ushort subVersion = ((ushort)(3));
        
        /// <summary>
        /// The three block fields stay null until their setter stores an array; until then each
        /// getter hands out a fresh zero-filled array of the block's length.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private byte[] block16;
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private byte[] block10;
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private byte[] block4;
        
        public BinaryDocumentReader() {
        }
        
        /// <summary>
        /// Only delegates to Dispose, and since Dispose clears reader, a second call does nothing.
        /// </summary>
        public void Close() {
            this.Dispose();
        }
        
        /// <summary>
        /// The stream is closed only when reader.IsLoaded is true, as OpenFile sets for a
        /// FileStream it keeps open. Clearing reader makes repeated calls return without effect.
        /// </summary>
        public void Dispose() {
            if ((this.reader != null)) {
                if (this.reader.IsLoaded) {
                    this.reader.Stream.Close();
                }
                this.reader = null;
            }
        }
        
        /// <summary>
        /// FileShare.ReadWrite lets the file be opened while other handles read or write it. The
        /// finally block decides ownership. With keepOpen and a kept reader, IsLoaded hands the
        /// FileStream over to Dispose. In every other case, including a load that threw, the stream
        /// is closed here. A missing file makes the FileStream constructor throw before any of this
        /// runs.
        /// </summary>
        public void OpenFile(string path, bool keepOpen) {
            global::System.IO.FileStream stream = default(global::System.IO.FileStream);
            stream = new global::System.IO.FileStream(path, global::System.IO.FileMode.Open, global::System.IO.FileAccess.Read, global::System.IO.FileShare.ReadWrite);
            try {
                this.Load(stream, keepOpen);
            }
            finally {
                if ((keepOpen && (this.reader != null))) {
                    this.reader.IsLoaded = true;
                }
                else {
                    stream.Close();
                }
            }
        }
        
        /// <summary>
        /// Returns false for null or for a stream shorter than 512 bytes without touching the
        /// current reader, and reading Length on a non-seekable stream throws. Otherwise the
        /// previous reader is disposed first, then a CompoundFileReader parses the stream. A valid
        /// file is kept as reader only with keepOpen. Without keepOpen, the issues store is reset
        /// and reader stays null. Example: a 300-byte stream returns false and leaves the earlier
        /// reader in place, while a valid file read with keepOpen false returns true with no reader
        /// held.
        /// </summary>
        public bool TryOpen(global::System.IO.Stream stream, bool keepOpen) {
            if (((stream == null) 
                        || (stream.Length < 512L))) {
                return false;
            }
            this.Dispose();
            global::CompoundFileReader fileReader = default(global::CompoundFileReader);
            fileReader = new global::CompoundFileReader(this, stream);
            if (fileReader.IsValid) {
                if (keepOpen) {
                    this.reader = fileReader;
                }
                else {
                    this.GetIssues().Reset();
                }
            }
            return fileReader.IsValid;
        }
        
        /// <summary>
        /// Turns TryOpen's false result for null, short or invalid input into a
        /// CompoundFileException.
        /// </summary>
        public void Load(global::System.IO.Stream stream, bool keepOpen) {
            if ((this.TryOpen(stream, keepOpen) == false)) {
                throw new global::CompoundFileException(@"invalid_mpp_file");
            }
        }
        
        /// <summary>
        /// FileMode.Create truncates an existing file before Save writes, and the stream is
        /// disposed even when Save throws.
        /// </summary>
        public void SaveToFile(string path) {
            global::System.IO.FileStream stream = default(global::System.IO.FileStream);
            stream = new global::System.IO.FileStream(path, global::System.IO.FileMode.Create);
            try {
                this.Save(stream);
            }
            finally {
                ((global::System.IDisposable)(stream)).Dispose();
            }
        }
        
        /// <summary>
        /// CompoundFileWriter receives this instance, so the output is built from this object's
        /// state. The stream is left open here.
        /// </summary>
        public void Save(global::System.IO.Stream stream) {
            if ((stream == null)) {
                throw new global::CompoundFileException(@"save_null_argument");
            }
            global::CompoundFileWriter writer = default(global::CompoundFileWriter);
            writer = new global::CompoundFileWriter(this, stream);
            writer.Save();
        }
        
        /// <summary>
        /// Created on the first call and reused afterwards, so TryOpen's Reset acts on this same
        /// instance.
        /// </summary>
        public global::Storage GetIssues() {
            if ((this.issues == null)) {
                this.issues = new global::Storage(@"invalid_mpp_file");
            }
            return this.issues;
        }
        
        internal byte[] GetBlock16() {
            return GetOrCreate(this.block16, 16);
        }
        
        internal void SetBlock16(byte[] data) {
            AssignBlock(data, 16, ref this.block16);
        }
        
        internal byte[] GetBlock10() {
            return GetOrCreate(this.block10, 10);
        }
        
        internal void SetBlock10(byte[] data) {
            AssignBlock(data, 10, ref this.block10);
        }
        
        internal byte[] GetBlock4() {
            return GetOrCreate(this.block4, 4);
        }
        
        internal void SetBlock4(byte[] data) {
            AssignBlock(data, 4, ref this.block4);
        }
        
        /// <summary>
        /// Returns the stored array itself rather than a copy, so writes to it change this object's
        /// state. When nothing is stored, a new zero-filled array of the requested size is returned
        /// but not stored, so changes to it persist only if it is passed back through the matching
        /// setter.
        /// </summary>
        internal static byte[] GetOrCreate(byte[] data, int size) {
            if ((data != null)) {
                return data;
            }
            return new byte[size];
        }
        
        /// <summary>
        /// Accepts only an array of exactly size bytes; any other length throws
        /// CompoundFileException and leaves target unchanged. Example: SetBlock10 with 12 bytes
        /// throws, and with 10 bytes stores that array by reference. Null data throws
        /// NullReferenceException when Length is read.
        /// </summary>
        internal static void AssignBlock(byte[] data, int size, ref byte[] target) {
            if ((data.Length != size)) {
                throw new global::CompoundFileException(@"invalid_mpp_file");
            }
            target = data;
        }
    }
    
    /// <summary>
    /// Parses a style value given either as a single keyword or as up to four space-separated
    /// parts, and applies the result to a ComputedStyle.
    /// </summary>
    internal static class ValueSplitter {
        
        /// <summary>
        /// The same array is passed to both TryApplyKeyword and ApplyValues.
        /// </summary>
        private static readonly string[] Keywords = new string[] {
                @"zain",
                @"better",
                @"stronger",
                @"utmost"};
        
        /// <summary>
        /// A part qualifies when it is exactly "none" or parses through ArgParser.TryParseLength;
        /// the parsed number and unit are discarded.
        /// </summary>
        private static bool IsValidValue(string value) {
            double number = default(double);
            string unit = default(string);
            if ((value == @"none")) {
                return true;
            }
            return global::ArgParser.TryParseLength(value, out number, out unit);
        }
        
        /// <summary>
        /// A keyword match ends processing at once. Otherwise each split part is checked in order,
        /// and the whole value is dropped, leaving style untouched, at the first invalid part or at
        /// a fifth part, because the Count check runs before Add. Example: with five valid parts,
        /// the fifth finds Count at 4 and the method returns having applied nothing, while four
        /// valid parts reach ApplyValues. The early return still runs the finally block that
        /// disposes the enumerator.
        /// </summary>
        public static void ProcessValues(string value, global::ComputedStyle style, global::ParseContext context) {
            if (global::ArgParser.TryApplyKeyword(value, style, Keywords, context)) {
                return;
            }
            // A capacity of 4 matches the largest number of parts that can be accepted.
            global::System.Collections.Generic.List<string> values = new global::System.Collections.Generic.List<string>(4);
            global::System.Collections.Generic.IEnumerator<string> enumerator;
            enumerator = global::ArgParser.SplitValues(value).GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    string part;
                    part = enumerator.Current;
                    if (((IsValidValue(part) == false) 
                                || (values.Count == 4))) {
                        return;
                    }
                    values.Add(part);
                }
            }
            finally {
                if ((enumerator != null)) {
                    enumerator.Dispose();
                }
            }
            global::ArgParser.ApplyValues(values, Keywords, style, context);
        }
    }
    
    /// <summary>
    /// Copy-on-write list that can be frozen. An empty list shares one static read-only collection,
    /// the first write swaps in a private List&lt;T&gt;, and freezing replaces that list with a
    /// read-only snapshot. Equality and hashing are left to subclasses through AreItemsEqual and
    /// AppendHashCode, which receive the current storage.
    /// </summary>
    internal abstract class FreezableList2<T> : global::Freezable, global::System.Collections.Generic.IList<T>, global::System.Collections.Generic.ICollection<T>, global::System.Collections.Generic.IEnumerable<T>, global::System.Collections.IEnumerable
            where T : global::System.IEquatable<T> {
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.Collections.Generic.IList<T> items = EmptyItems;
        
        protected FreezableList2() {
            this.items = EmptyItems;
        }
        
        protected FreezableList2(global::System.Collections.Generic.IEnumerable<T> collection) {
            this.items = new global::System.Collections.Generic.List<T>(collection);
        }
        
        /// <summary>
        /// Static, so one instance is shared by every empty list of the same closed generic type.
        /// Because it is read-only, GetWritableItems copies it rather than modifying it.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly global::System.Collections.ObjectModel.ReadOnlyCollection<T> EmptyItems = new global::System.Collections.ObjectModel.ReadOnlyCollection<T>(global::System.Array.Empty<T>());
        
        protected abstract bool AreItemsEqual(global::System.Collections.Generic.IList<T> first, global::System.Collections.Generic.IList<T> second);
        
        protected abstract void AppendHashCode(ref global::HashCombiner hash, global::System.Collections.Generic.IList<T> list);
        
        /// <summary>
        /// Any read-only storage, whether EmptyItems or a frozen snapshot, is copied into a new
        /// List&lt;T&gt; that becomes items, so the shared or frozen collection is never modified.
        /// Every insert, remove and set goes through here.
        /// </summary>
        private global::System.Collections.Generic.IList<T> GetWritableItems() {
            if (this.items.IsReadOnly) {
                this.items = new global::System.Collections.Generic.List<T>(this.items);
            }
            return this.items;
        }
        
        public int Count {
            get {
                return this.items.Count;
            }
        }
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsReadOnly {
            get {
                return this.IsFrozen();
            }
        }
        
        public T this[int index] {
            get {
                return this.items[index];
            }
            set {
                this.SetItem(index, value);
            }
        }
        
        /// <summary>
        /// Null or any object that is not a FreezableList2&lt;T&gt; gives false; otherwise
        /// IsEqualTo decides.
        /// </summary>
        public sealed override bool Equals(object obj) {
            global::FreezableList2<T> other = default(global::FreezableList2<T>);
            other = (obj as global::FreezableList2<T>);
            return ((other != null) 
                        && this.IsEqualTo(other));
        }
        
        /// <summary>
        /// The same reference returns true without calling AreItemsEqual, and null returns false.
        /// </summary>
        protected bool IsEqualTo(global::FreezableList2<T> other) {
            return ((object)(this) == (object)(other)) 
                        || ((other != null) 
                        && this.AreItemsEqual(this.items, other.items));
        }
        
        /// <summary>
        /// Starts from a default HashCombiner and lets the subclass fold in the items, so
        /// AppendHashCode must agree with AreItemsEqual for equal lists to hash alike.
        /// </summary>
        public sealed override int GetHashCode() {
            global::HashCombiner hash = default(global::HashCombiner);
            hash = default(global::HashCombiner);
            this.AppendHashCode(ref hash, this.items);
            return hash.ToHashCode();
        }
        
        /// <summary>
        /// A List&lt;T&gt; is copied into an array and wrapped read-only, so later changes to the
        /// old list cannot reach the frozen view. Storage that is already read-only is kept as it
        /// is.
        /// </summary>
        protected override void FreezeMutableFields(object state) {
            if ((this.items.IsReadOnly == false)) {
                this.items = new global::System.Collections.ObjectModel.ReadOnlyCollection<T>(global::System.Linq.Enumerable.ToArray(this.items));
            }
        }
        
        /// <summary>
        /// Pads with default(T) until index exists, then assigns. Example: with Count 2, SetAt(4,
        /// x) adds three defaults to reach Count 5 and then stores x at index 4. A negative index
        /// adds nothing, and the indexer then throws.
        /// </summary>
        public void SetAt(int index, T item) {
            while ((this.Count <= index)) {
                this.Add(default(T));
            }
            this[index] = item;
        }
        
        /// <summary>
        /// Gives a clone its own List&lt;T&gt; copy, so edits to the clone never reach the source's
        /// storage, even when that storage is the shared read-only collection.
        /// </summary>
        protected override void CloneMutableFields() {
            this.items = new global::System.Collections.Generic.List<T>(this.items);
        }
        
        private void InsertItem(int index, T item) {
            global::System.Collections.Generic.IList<T> list = default(global::System.Collections.Generic.IList<T>);
            list = this.GetWritableItems();
            list.Insert(index, item);
        }
        
        private void RemoveItem(int index) {
            global::System.Collections.Generic.IList<T> list = default(global::System.Collections.Generic.IList<T>);
            list = this.GetWritableItems();
            list.RemoveAt(index);
        }
        
        private void SetItem(int index, T item) {
            global::System.Collections.Generic.IList<T> list = default(global::System.Collections.Generic.IList<T>);
            list = this.GetWritableItems();
            list[index] = item;
        }
        
        /// <summary>
        /// Points back at the shared EmptyItems instead of clearing in place, so the next write
        /// allocates a fresh list.
        /// </summary>
        private void ClearItems() {
            this.items = EmptyItems;
        }
        
        public int IndexOf(T item) {
            return this.items.IndexOf(item);
        }
        
        public void Insert(int index, T item) {
            this.InsertItem(index, item);
        }
        
        public void RemoveAt(int index) {
            this.RemoveItem(index);
        }
        
        public void Add(T item) {
            this.InsertItem(this.Count, item);
        }
        
        public void Clear() {
            this.ClearItems();
        }
        
        public bool Contains(T item) {
            return this.items.Contains(item);
        }
        
        public void CopyTo(T[] array, int arrayIndex) {
            this.items.CopyTo(array, arrayIndex);
        }
        
        /// <summary>
        /// Removes only the first match found by IndexOf. When there is no match it returns false
        /// without copying the storage.
        /// </summary>
        public bool Remove(T item) {
            int index = default(int);
            index = this.IndexOf(item);
            if ((index >= 0)) {
                this.RemoveItem(index);
                return true;
            }
            return false;
        }
        
        public global::System.Collections.Generic.IEnumerator<T> GetEnumerator() {
            return this.items.GetEnumerator();
        }
        
        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
    }
    
    /// <summary>
    /// Wraps a raw integer measure and converts it by fixed divisors. The int is widened to double
    /// before each division, so fractions are kept.
    /// </summary>
    internal sealed class MeasureValue {
        
        public int Value;

        public MeasureValue(int value) {
            this.Value = value;
        }

        /// <summary>
        /// Divides by 12700 units per point. Example: 6350 gives 0.5 and 25400 gives 2.
        /// </summary>
        public double ToPoints() {
            return (((double)(this.Value)) / 12700);
        }
        
        /// <summary>
        /// Divides by 635 units per twip, so the 12700 units of one point give 20. Example: 1270
        /// gives 2.
        /// </summary>
        public double ToTwips() {
            return (((double)(this.Value)) / 635);
        }
        
        public double ToDegrees() {
            // 60000 units per degree. Example: 5400000 gives 90.
            return (((double)(this.Value)) / 60000);
        }
        
        public double ToPercent() {
            // Derived from ToDegrees times ten. Example: 60000 gives 1 degree and 10.
            return (this.ToDegrees() * 10);
        }
        
        /// <summary>
        /// Formats the raw integer rather than a converted value, using
        /// LanguageMapper.FormatProvider.
        /// </summary>
        public override string ToString() {
            return global::System.Convert.ToString(this.Value, global::LanguageMapper.FormatProvider);
        }
    }
    
    /// <summary>
    /// Record that carries one 16-bit region index, read and written as a single UInt16.
    /// </summary>
    [global::External.Wmf.WmfRecord(Type=global::MetafileRecordType.META_INVERTREGION, Size=4)]
    internal sealed class InvertRegionRecord : global::WmfRecord2 {
        
        private ushort regionIndex;
        
        public InvertRegionRecord() {
        }
        
        public ushort GetRegionIndex() {
            return this.regionIndex;
        }
        
        public void SetRegionIndex(ushort value) {
            this.regionIndex = value;
        }
        
        /// <summary>
        /// Reads exactly two bytes, the index, and nothing else.
        /// </summary>
        public override void ReadFrom(global::System.IO.BinaryReader reader) {
            this.SetRegionIndex(reader.ReadUInt16());
        }
        
        /// <summary>
        /// The base output is written first, so the index follows it in the stream.
        /// </summary>
        public override void WriteTo(global::System.IO.BinaryWriter writer) {
            base.WriteTo(writer);
            writer.Write(this.GetRegionIndex());
        }
        
        protected override void AppendDetails(global::System.Text.StringBuilder builder) {
            base.AppendDetails(builder);
            builder.AppendLine(("HSize = " + this.GetRegionIndex().ToString()));
        }
    }
    
    /// <summary>
    /// Converts ulong values to and from XML text with XmlConvert, which does not depend on
    /// culture. Parsing throws FormatException for non-numeric text and OverflowException for
    /// values outside 0 to 18446744073709551615.
    /// </summary>
    internal sealed class UlongXmlConverter : global::ConverterBase<ulong> {
        
        public UlongXmlConverter() {
        }
        
        public override ulong ParseValue(string text) {
            return global::System.Xml.XmlConvert.ToUInt64(text);
        }
        
        public override string FormatValue(ulong value) {
            return global::System.Xml.XmlConvert.ToString(value);
        }
    }
    
    /// <summary>
    /// Base pool that holds two limits, a total byte budget and a largest single buffer, and has
    /// factories that build a DefaultMemoryPool from settings.
    /// </summary>
    internal abstract class MemoryPool {
        
        /// <summary>
        /// Defaults to 4294967296 bytes (4 GiB) in a 64-bit process and 1073741824 bytes (1 GiB)
        /// otherwise.
        /// </summary>
        private long maxBytes = (global::System.Environment.Is64BitProcess ? 4294967296L : 1073741824L);
        
        /// <summary>
        /// 1073741824 bytes (1 GiB) by default; Create can only lower it.
        /// </summary>
        private int maxBufferSize = 1073741824;
        
        protected MemoryPool() {
        }
        
        /// <summary>
        /// Built once during type initialization through CreateDefault, so GetDefault always
        /// returns the same pool.
        /// </summary>
        private static readonly global::MemoryPool DefaultPool = CreateDefault();
        
        public static global::MemoryPool GetDefault() {
            return DefaultPool;
        }
        
        internal long GetMaxBytes() {
            return this.maxBytes;
        }
        
        private void SetMaxBytes(long value) {
            this.maxBytes = value;
        }
        
        internal int GetMaxBufferSize() {
            return this.maxBufferSize;
        }
        
        private void SetMaxBufferSize(int value) {
            this.maxBufferSize = value;
        }
        
        public static global::MemoryPool CreateDefault() {
            return Create(default(global::IndentPair));
        }
        
        /// <summary>
        /// The settings' GetLeftMargin value goes to the DefaultMemoryPool constructor. When
        /// GetRightMargin has a value, it is multiplied by 1024 twice in long arithmetic, replaces
        /// maxBytes, and caps maxBufferSize. Example: 256 gives 268435456 bytes and lowers the
        /// buffer cap from 1073741824 to 268435456, while 2048 gives 2147483648 bytes and leaves
        /// the cap at 1073741824. The int cast cannot overflow because the minimum never exceeds
        /// the existing int cap.
        /// </summary>
        public static global::MemoryPool Create(global::IndentPair settings) {
            global::DefaultMemoryPool pool = default(global::DefaultMemoryPool);
            pool = new global::DefaultMemoryPool(settings.GetLeftMargin());
            if (settings.GetRightMargin().HasValue) {
                pool.SetMaxBytes(((settings.GetRightMargin().Value * 1024L) * 1024L));
                pool.SetMaxBufferSize(((int)(global::System.Math.Min(pool.GetMaxBufferSize(), pool.GetMaxBytes()))));
            }
            return pool;
        }
        
        protected internal abstract int GetSegmentSize();
        
        /// <summary>
        /// A new PooledBuffer is cleared only when options include AllocationOptions.Clean;
        /// otherwise its contents are whatever the PooledBuffer constructor leaves.
        /// </summary>
        public virtual global::PooledBuffer<T> CreateBuffer<T>(int length, global::AllocationOptions options) {
            global::PooledBuffer<T> buffer = default(global::PooledBuffer<T>);
            buffer = new global::PooledBuffer<T>(length);
            if (global::FlagHelper.IsSet(options, global::AllocationOptions.Clean)) {
                buffer.AsSpan().Clear();
            }
            return buffer;
        }
        
        public abstract global::System.Buffers.IMemoryOwner<T> Allocate<T>(int length, global::AllocationOptions options) where T : struct;
        
        /// <summary>
        /// Does nothing by default; subclasses may override it.
        /// </summary>
        public virtual void Trim() {
        }
        
        internal virtual global::MemorySegment<T> CreateSegment<T>(long offset, long length, int segmentSize, global::AllocationOptions options) where T : struct {
            return global::MemorySegment<T>.Create(this, offset, segmentSize, options);
        }
    }
    
    /// <summary>
    /// Builds a NamedItemCollection3 once and caches it; subclasses supply the source items and the
    /// entry factory.
    /// </summary>
    internal abstract class CachedEntryProvider : global::System.IDisposable {
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool disposed;
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::NamedItemCollection3 items;
        
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly bool includeDefaults;
        
        protected CachedEntryProvider(bool includeDefaults) {
            this.includeDefaults = includeDefaults;
        }
        
        public bool IncludesDefaults() {
            return this.includeDefaults;
        }
        
        protected abstract global::System.Collections.Generic.IEnumerable<global::StreamSource> GetSourceItems();
        
        /// <summary>
        /// Creates the collection on the first call and returns the same instance afterwards, so
        /// GetSourceItems is enumerated at most once per provider.
        /// </summary>
        public global::NamedItemCollection3 GetItems() {
            if ((this.items == null)) {
                this.items = this.CreateItems();
            }
            return this.items;
        }
        
        /// <summary>
        /// The collection is bound to this provider even when it is empty. Source items are
        /// enumerated and added only when includeDefaults was set in the constructor, so a provider
        /// built with false starts with an empty collection.
        /// </summary>
        private global::NamedItemCollection3 CreateItems() {
            global::NamedItemCollection3 collection = default(global::NamedItemCollection3);
            collection = new global::NamedItemCollection3(this);
            if (this.IncludesDefaults()) {
                global::System.Collections.Generic.IEnumerator<global::StreamSource> enumerator;
                enumerator = this.GetSourceItems().GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        global::StreamSource source;
                        source = enumerator.Current;
                        collection.AddEntry(source);
                    }
                }
                finally {
                    if ((enumerator != null)) {
                        enumerator.Dispose();
                    }
                }
            }
            return collection;
        }
        
        /// <summary>
        /// The disposed flag makes ReleaseResources(true) run once across repeated calls. The flag
        /// is set after that call, so if ReleaseResources throws, a later Dispose tries again.
        /// </summary>
        public void Dispose() {
            if ((this.disposed == false)) {
                this.ReleaseResources(true);
                this.disposed = true;
            }
        }
        
        protected virtual void ReleaseResources(bool disposing) {
        }
        
        internal abstract global::StreamSource CreateEntry(string name, string path);
    }
    
    /// <summary>
    /// Holds three strings for a custom XML part and reports MarkupKind.CustomXml. The setters
    /// store values as given, including null.
    /// </summary>
    internal sealed class CustomXmlPartInfo : global::ElementMark {
        
        private string storeId;
        
        private string schemaName;
        
        private string partName;
        
        public CustomXmlPartInfo() {
        }
        
        public string GetStoreId() {
            return this.storeId;
        }
        
        public void SetStoreId(string value) {
            this.storeId = value;
        }
        
        public string GetSchemaName() {
            return this.schemaName;
        }
        
        public void SetSchemaName(string value) {
            this.schemaName = value;
        }
        
        public string GetPartName() {
            return this.partName;
        }
        
        public void SetPartName(string value) {
            this.partName = value;
        }
        
        [global::System.Runtime.CompilerServices.SpecialName()]
        public override global::MarkupKind Kind() {
            return global::MarkupKind.CustomXml;
        }
    }
    
    /// <summary>
    /// Produces the name of an Ean13Text built from a normalized form of Text. Normalization
    /// rewrites Text in place.
    /// </summary>
    internal sealed class NormalizedCodeProvider : global::ValidatedText, global::IBarcodeEncoder {
        
        public NormalizedCodeProvider(string text) {
            this.Text = text;
        }
        
        /// <summary>
        /// Accepts three groups of lengths, and every other case reaches Fail. Text of 9 or 10
        /// characters is cut to its first 9 and given a leading 0. Text of 12 characters passes
        /// unchanged when it starts with 0. Text of 13 characters starting with 0 loses its last
        /// character. Example: "1234567890" becomes "123456789", then "0123456789". format only
        /// marks acceptance: any other length, or 12 or 13 characters not starting with 0, leaves
        /// it empty.
        /// </summary>
        private string NormalizeCode() {
            if ((global::ValidatedText.IsValid(this.Text) == false)) {
                this.Fail(@"invalid_ean13_value");
            }
            string format = default(string);
            format = @"";
            switch (this.Text.Length) {
                case 9:
                case 10:
                    if ((this.Text.Length == 10)) {
                        this.Text = this.Text.Remove(9, 1);
                    }
                    this.Text = ("0" + this.Text);
                    format = @"ean13_amzn9_prefix";
                    break;
                case 12:
                    if (this.Text.StartsWith(@"0")) {
                        format = @"ean13_isbn12_12_digit";
                    }
                    break;
                case 13:
                    if (this.Text.StartsWith(@"0")) {
                        format = @"ean13_isbn12_13_digit";
                        this.Text = this.Text.Remove(12, 1);
                    }
                    break;
            }
            if ((format == @"")) {
                this.Fail(@"invalid_isbn13_value");
            }
            global::Ean13Text code = default(global::Ean13Text);
            code = new global::Ean13Text(this.Text);
            return code.GetName();
        }
        
        /// <summary>
        /// Each call reruns NormalizeCode on the current Text, which earlier calls may already have
        /// rewritten.
        /// </summary>
        protected override string BuildName() {
            return this.NormalizeCode();
        }
    }
