/*
 * Tracks the state of one merge range during a mail merge: its data source, its start and end
 * fields, the current record and group position, and flags that the merge loop sets and reads.
 * Opening and closing group fields are matched through a stack with PushGroup and PopGroup. When a
 * pop empties the stack, the outermost pair is stored as a completed FieldMapping, which callers
 * read through GetCompletedGroups and then drop one at a time or all together. Contexts chain
 * through a parent reference, and ToString walks that chain to build a path from the outermost
 * range down to this one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Document.MailMerging
{
    /// <summary>
    /// Represents a mail-merge context.
    /// </summary>
    public sealed class MailMergeContext
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly IMailMergeDataSource dataSource;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly Stack<KeyValuePair<string, Field>> mergeFieldStack;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly List<FieldMapping> mergeFields;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly string rangeName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly MailMergeContext parentContext;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int recordIndex;

        /// <summary>
        /// Read and written through GetGroupIndex and SetGroupIndex, not under its own name.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int documentIndex;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool isLastRecord;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool isGroupStart;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool isDataExhausted;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly List<Field> ifFieldStack;

        internal MailMergeContext(string rangeName, IMailMergeDataSource dataSource, MailMergeContext parentContext)
        {
            this.mergeFieldStack = new Stack<KeyValuePair<string, Field>>();
            this.mergeFields = new List<FieldMapping>();
            // A null range name becomes an empty string, so RangeName and ToString never produce
            // null for it.
            this.rangeName = rangeName ?? string.Empty;
            this.dataSource = dataSource;
            this.ifFieldStack = new List<Field>();
            this.parentContext = parentContext;
        }

        /// <summary>
        /// Gets the range name of this mail-merge context.
        /// </summary>
        public string RangeName => rangeName;
        internal Field rangeStartField;
        /// <summary>
        /// Gets the field in the document that represents the start field of the range.
        /// </summary>
        public Field RangeStartField => rangeStartField;

        internal void SetRangeStartField(Field value) => rangeStartField = value;
        internal Field rangeEndField;
        /// <summary>
        /// Gets the field in the document that represents the end field of the range.
        /// </summary>
        public Field RangeEndField => rangeEndField;

        internal void SetRangeEndField(Field value) => rangeEndField = value;

        /// <summary>
        /// Gets the parent context of this mail-merge context.
        /// </summary>
        public MailMergeContext ParentContext => parentContext;

        internal bool HasOpenGroup() => this.mergeFieldStack.Count > 0;

        /// <summary>
        /// Stack.Peek throws on an empty stack, so callers check HasOpenGroup first.
        /// </summary>
        internal string GetOpenGroupName() => this.mergeFieldStack.Peek().Key;

        internal IEnumerable<FieldMapping> GetCompletedGroups() => this.mergeFields;
        /// <summary>
        /// Removes one mapping by its equality, so groups can be consumed one at a time while
        /// others stay pending.
        /// </summary>
        internal void RemoveCompletedGroup(FieldMapping field) => this.mergeFields.Remove(field);

        /// <summary>
        /// Gets the current record index.
        /// </summary>
        public int RecordIndex => recordIndex;

        internal void SetRecordIndex(int value) => recordIndex = value;

        /// <summary>
        /// Gets the value of the current record.
        /// </summary>
        public object Record => this.dataSource is MailMergeDataSource mailMergeDataSource ? mailMergeDataSource.GetSourceEnumerator().Current : this.dataSource;

        internal int GetGroupIndex() => documentIndex;

        internal void SetGroupIndex(int value) => documentIndex = value;

        internal bool IsLastRecord() => isLastRecord;

        internal void SetIsLastRecord(bool value) => isLastRecord = value;

        internal bool IsGroupStart() => isGroupStart;

        internal void SetIsGroupStart(bool value) => isGroupStart = value;

        internal bool IsDataExhausted() => isDataExhausted;

        internal void SetIsDataExhausted(bool value) => isDataExhausted = value;

        /// <summary>
        /// Gets the friendly string representation of this mail-merge context.
        /// </summary>
        public override string ToString() =>
            (this.ParentContext != null ? this.ParentContext?.ToString() + ResourceStrings.GetString(-1865223385) : string.Empty) +
            this.RangeName + ResourceStrings.GetString(-1865222408) + this.RecordIndex.ToString(CultureInfo.InvariantCulture) + ResourceStrings.GetString(-1865222878);

        /// <summary>
        /// Opens a group; the name is stored so PopGroup can check that the closing field matches
        /// it.
        /// </summary>
        internal void PushGroup(string mergeFieldName, Field field) =>
            this.mergeFieldStack.Push(new KeyValuePair<string, Field>(mergeFieldName, field));

        internal void PopGroup(string mergeFieldName, Field field) =>
            this.PopGroup(mergeFieldName, field, null);

        /// <summary>
        /// The two-argument overload passes a null source, so the stored mapping then has a false
        /// success flag and a null value.
        /// </summary>
        internal void PopGroup(string mergeFieldName, Field field, IMailMergeDataSource mailMergeDataSource)
        {
            // A close with nothing open throws, and the message shows the closing field's
            // instruction text.
            if (this.mergeFieldStack.Count == 0)
                throw new InvalidOperationException(MessageFormatter.FormatMessage15(field.GetParsedInstruction().GetInstructionText()));

            var startField = this.mergeFieldStack.Pop();
            // Names match without regard to case, so a close for "Items" pairs with an open
            // "items"; any other name throws and reports the expected open name.
            if (string.Compare(mergeFieldName, startField.Key, StringComparison.OrdinalIgnoreCase) != 0)
                throw new InvalidOperationException(MessageFormatter.FormatMessage14(field.GetParsedInstruction().GetInstructionText(), startField.Key));

            // An inner pair closing inside an outer group is popped but not stored; only the close
            // that empties the stack records a mapping, using the outermost start field.
            if (this.mergeFieldStack.Count == 0)
            {
                object value = null;
                // With a source, TryGetValue's success flag and the value it returns are stored in
                // the mapping; without one, the flag is false and the value stays null.
                mergeFields.Add(new FieldMapping(mergeFieldName, startField.Value, field, mailMergeDataSource is object ? mailMergeDataSource.TryGetValue(mergeFieldName, out value) : false, value));
            }
        }

        /// <summary>
        /// Drops every pending mapping at once, while any groups still open on the stack remain
        /// open.
        /// </summary>
        internal void ClearCompletedGroups() => this.mergeFields.Clear();
    }
}
