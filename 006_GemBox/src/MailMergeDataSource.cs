/*
 * Adapts arbitrary objects to IMailMergeDataSource. Create picks an enumerator of records suited
 * to the input's shape, MoveNext steps through those records and TryGetValue resolves a field name
 * against the current one. Resolution is delegated to a ValueNode, which is chosen by the record's
 * type: data set, row, row view, data record, dictionary, custom descriptor or plain object. The
 * node is kept while later records still match it, so its lookup tables are built once. A node
 * tries its own table first, then a lazily built fallback node, then dotted paths and a name with
 * a matched suffix. TryGetValue reads the enumerator's Current, so it needs a successful MoveNext
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GemBox.Document.MailMerging;

internal sealed class MailMergeDataSource : IMailMergeDataSource
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IEnumerator enumerator;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isFinished;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string sourceName;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ValueNode currentNode = ValueNode.NullInstance;

    private MailMergeDataSource(string dataSourceName, IEnumerator enumerator)
    {
        // A null name is stored as empty. A null enumerator is replaced by one over an empty
        // array, so the first MoveNext returns false.
        sourceName = dataSourceName ?? string.Empty;
        this.enumerator = enumerator ?? EmptyItems.GetEnumerator();
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly object[] EmptyItems = Array.Empty<object>();

    public IEnumerator GetSourceEnumerator()
        => enumerator;

    /// <summary>
    /// The first matching case wins. Key-value collections, a single string pair and dictionaries
    /// are wrapped in a one-element array, so together they count as one record rather than many. A
    /// DataTable yields its rows, a data reader yields itself once per successful Read, any other
    /// IEnumerable yields its items, and anything else becomes a single record. An existing
    /// IMailMergeDataSource is returned unchanged.
    /// </summary>
    public static IMailMergeDataSource Create(object data)
    {
        switch (data)
        {
            case IMailMergeDataSource mergeDataSource:
                return mergeDataSource;
            case IEnumerable<KeyValuePair<string, object>> enumerablePair:
                return new MailMergeDataSource(GetListName(data), new object[] { enumerablePair }.GetEnumerator());
            case IEnumerable<KeyValuePair<string, string>> enumerablePairString:
                return new MailMergeDataSource(GetListName(data),
                    new object[] { enumerablePairString.Select(p => new KeyValuePair<string, object>(p.Key, p.Value)) }.GetEnumerator());
            case KeyValuePair<string, string> pairString:
                return new MailMergeDataSource(GetListName(data),
                    new object[] { new KeyValuePair<string, object>(pairString.Key, pairString.Value) }.GetEnumerator());
            case IEnumerable<DictionaryEntry> enumerableDictEntry:
                return new MailMergeDataSource(GetListName(data), new object[] { enumerableDictEntry }.GetEnumerator());
            // This calls GetEnumerator only to test its type. A non-generic dictionary, whose
            // enumerator is an IDictionaryEnumerator, counts as one record.
            case IEnumerable dictEnum when dictEnum.GetEnumerator() is IDictionaryEnumerator:
                return new MailMergeDataSource(GetListName(data), new object[] { dictEnum }.GetEnumerator());
            case DataTable dataTable:
                return new MailMergeDataSource(dataTable.TableName, dataTable.Rows.GetEnumerator());
            case IDataReader dataReader:
                // GetSchemaTable may return null, which leaves the name null; the constructor then
                // stores it as empty.
                return new MailMergeDataSource(dataReader.GetSchemaTable()?.TableName, new DataReaderEnumerator(dataReader));
            case IEnumerable enumerable:
                return new MailMergeDataSource(GetListName(data), enumerable.GetEnumerator());
            default:
                return new MailMergeDataSource(GetListName(data), new object[] { data }.GetEnumerator());
        }
    }

    /// <summary>
    /// Only an ITypedList (asked with no property descriptors) and a DataSet supply a name; every
    /// other input gets null.
    /// </summary>
    private static string GetListName(object data)
        => data switch
        {
            ITypedList typedList => typedList.GetListName(null),
            DataSet dataSet => dataSet.DataSetName,
            _ => null,
        };

    public string Name
        => sourceName;

    /// <summary>
    /// On success, the node is advanced with the new Current. isFinished is never cleared again, so
    /// an exhausted source stays exhausted for this instance.
    /// </summary>
    public bool MoveNext()
    {
        if (GetSourceEnumerator().MoveNext())
        {
            currentNode = currentNode.Advance(GetSourceEnumerator().Current);
            return true;
        }

        isFinished = true;
        return false;
    }

    /// <summary>
    /// A null name is looked up as empty. The node resolves against the same Current it was last
    /// advanced with.
    /// </summary>
    public bool TryGetValue(string name, out object value)
    {
        if (isFinished)
        {
            value = null;
            return false;
        }

        return currentNode.TryResolve(GetSourceEnumerator().Current, name ?? string.Empty, out value);
    }

    /// <summary>
    /// Presents a data reader as a sequence. Each Read that returns true is one record, and Current
    /// is the reader itself, positioned on that row. Reset does nothing, so the sequence cannot be
    /// restarted through this enumerator.
    /// </summary>
    private sealed class DataReaderEnumerator : IEnumerator
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IDataReader reader;

        public DataReaderEnumerator(IDataReader reader)
        {
            this.reader = reader;
        }

        public object Current
            => reader;

        public bool MoveNext()
            => reader.Read();

        public void Reset()
        {
        }
    }

    /// <summary>
    /// Resolves names against one record. Each subclass does its direct lookup in TryResolve and
    /// falls back to the base method when that lookup misses. IsCurrentSource decides whether a
    /// later record can reuse the node, and CreateFallback names the node to try next.
    /// </summary>
    private abstract class ValueNode
    {
        /// <summary>
        /// Built from the data passed to the first TryResolve call and reused for every later call
        /// on this node.
        /// </summary>
        private ValueNode fallback;

        protected ValueNode()
        {
        }

        /// <summary>
        /// Shared node for null data. It is also the starting node and the end of every fallback
        /// chain, because ObjectPropertyNode falls back to it and it always fails.
        /// </summary>
        public static readonly ValueNode NullInstance = new NullNode();
        protected abstract bool IsCurrentSource(object data);
        protected abstract ValueNode CreateFallback(object data);

        /// <summary>
        /// The named group read below must parse as an integer. Everything from the match's start
        /// to the end of the name is removed before the remaining name is resolved.
        /// </summary>
        private static readonly Regex IndexPattern =
            RegexFactory.rad(ResourceStrings.GetString(-1865349985), RegexOptions.None);

        /// <summary>
        /// The first matching case wins. DataRowView is tested before ICustomTypeDescriptor, which
        /// DataRowView also implements, and the reflection-based ObjectPropertyNode takes whatever
        /// is left.
        /// </summary>
        private static ValueNode FromData(object data)
            => data switch
            {
                null => NullInstance,
                DataSet dataSet => new DataSetNode(dataSet),
                DataRow dataRow => new DataRowNode(dataRow),
                DataRowView dataRowView => new DataRowViewNode(dataRowView),
                IDataRecord dataRecord => new DataRecordNode(dataRecord),
                IMailMergeDataSource mergeDataSource => new MergeSourceNode(mergeDataSource),
                IEnumerable<KeyValuePair<string, object>> enumerablePair => new KeyValueNode(enumerablePair),
                KeyValuePair<string, object> pair => new KeyValueNode(new KeyValuePair<string, object>[] { pair }),
                IEnumerable<DictionaryEntry> enumerableDictEntry => new DictionaryEntryNode(enumerableDictEntry),
                IEnumerable dictEnum when dictEnum.GetEnumerator() is IDictionaryEnumerator => new DictionaryEntryNode(dictEnum),
                DictionaryEntry dictEntry => new DictionaryEntryNode(new DictionaryEntry[] { dictEntry }),
                ICustomTypeDescriptor customTypeDescriptor => new TypeDescriptorNode(customTypeDescriptor),
                _ => new ObjectPropertyNode(data),
            };

        /// <summary>
        /// Returning this keeps the node's lookup tables; otherwise a fresh node is built for the
        /// data.
        /// </summary>
        public ValueNode Advance(object data)
            => IsCurrentSource(data) ? this : FromData(data);

        /// <summary>
        /// Runs after a subclass's own lookup misses. It tries, in order, the fallback node, then a
        /// dotted path, then a name with a matched suffix. Dotted paths are walked step by step: if
        /// cviw flags '.', then 'A.B' splits into 'A' and 'B'. 'A' is resolved on the data, its
        /// value becomes the new data, and 'B' is resolved on that value. If any step fails, the
        /// whole path fails.
        /// </summary>
        public virtual bool TryResolve(object data, string name, out object value)
        {
            // NullNode never calls into this method, so its throwing CreateFallback is never
            // reached from here.
            fallback ??= CreateFallback(data);

            if (fallback.TryResolve(data, name, out value))
                return true;

            if (StringExtensions.cviw(name, '.'))
            {
                var propertyPath = name.Split('.');

                var pathCurrent = this;
                foreach (var propertyName in propertyPath)
                {
                    // Picks a node for the value reached so far, reusing the previous node when
                    // that node's IsCurrentSource accepts it.
                    pathCurrent = pathCurrent.Advance(data);

                    if (pathCurrent.TryResolve(data, propertyName, out value))
                        data = value;
                    else
                        return false;
                }

                return true;
            }
            else
            {
                var matchIndexParameter = IndexPattern.Match(name);

                if (matchIndexParameter.Success)
                {
                    // invariant culture, so the parsed digits do not depend on the current
                    // culture; a group that is not an integer makes int.Parse throw.
                    var indexParameter = int.Parse(matchIndexParameter.Groups[ResourceStrings.GetString(-1865349901)].Value, CultureInfo.InvariantCulture);
                    var nameWithoutIndexParameter = name.Remove(matchIndexParameter.Index);

                    // The name without its suffix is resolved on a node fitted to the data. The
                    // result is then wrapped as a merge source and moved forward indexParameter +
                    // 1 times, so a value of 0 lands on the first item. Running out of items fails
                    // the lookup.
                    if (Advance(data).TryResolve(data, nameWithoutIndexParameter, out value))
                    {
                        var mergeDataSource = MailMergeDataSource.Create(value);

                        for (var i=0; i <= indexParameter; i++)
                        {
                            if (!mergeDataSource.MoveNext())
                                return false;
                        }

                        // The result is the positioned data source, not the item itself, so later
                        // names are looked up on that item through its own TryGetValue.
                        value = mergeDataSource;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Looks names up in the descriptor's property collection. Find is called with true, so
        /// case is ignored.
        /// </summary>
        internal sealed class TypeDescriptorNode : ValueNode
        {
            private readonly PropertyDescriptorCollection properties;

            public TypeDescriptorNode(ICustomTypeDescriptor data)
            {
                properties = data.GetProperties();
            }

            /// <summary>
            /// Used as the fallback by most node kinds: a custom descriptor gets this node, and any
            /// other object gets reflection.
            /// </summary>
            public static ValueNode FromDescriptor(object data)
                => data is ICustomTypeDescriptor customTypeDescriptor
                    ? new TypeDescriptorNode(customTypeDescriptor)
                    : (ValueNode)new ObjectPropertyNode(data);

            protected override bool IsCurrentSource(object data)
                => data is ICustomTypeDescriptor customTypeDescriptor && customTypeDescriptor.GetProperties() == properties;

            protected override ValueNode CreateFallback(object data)
                => new ObjectPropertyNode(data);

            public override bool TryResolve(object data, string name, out object value)
            {
                // A found property is read from the data passed in, not from the object the
                // collection came from.
                var descriptor = properties.Find(name, true);

                if (descriptor != null)
                {
                    value = descriptor.GetValue(data);
                    return true;
                }

                return base.TryResolve(data, name, out value);
            }
        }

        /// <summary>
        /// Copies the pairs once into a dictionary that ignores case. Pairs with a null key are
        /// skipped, and for keys equal apart from case the later pair wins; for example, "Name"
        /// followed by "NAME" keeps the second value.
        /// </summary>
        internal sealed class KeyValueNode : ValueNode
        {
            private readonly IEnumerable<KeyValuePair<string, object>> source;
            private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            public KeyValueNode(IEnumerable<KeyValuePair<string, object>> data)
            {
                source = data;

                foreach (var pair in data)
                {
                    if (pair.Key != null)
                        values[pair.Key] = pair.Value;
                }
            }

            /// <summary>
            /// A reference comparison, so every new collection object gets a new node and a new
            /// copy of its pairs.
            /// </summary>
            protected override bool IsCurrentSource(object data)
                => data == source;

            protected override ValueNode CreateFallback(object data)
                => TypeDescriptorNode.FromDescriptor(data);

            public override bool TryResolve(object data, string name, out object value)
            {
                if (values.TryGetValue(name, out value))
                    return true;

                return base.TryResolve(data, name, out value);
            }
        }

        /// <summary>
        /// Asks the nested merge source first, which lets an indexed lookup's result be queried by
        /// field name.
        /// </summary>
        internal sealed class MergeSourceNode : ValueNode
        {
            private readonly IMailMergeDataSource dataSource;

            public MergeSourceNode(IMailMergeDataSource data)
            {
                dataSource = data;
            }

            protected override bool IsCurrentSource(object data)
                => data == dataSource;

            protected override ValueNode CreateFallback(object data)
                => TypeDescriptorNode.FromDescriptor(data);

            public override bool TryResolve(object data, string name, out object value)
            {
                if (dataSource.TryGetValue(name, out value))
                    return true;

                return base.TryResolve(data, name, out value);
            }
        }

        /// <summary>
        /// Maps each table by name, with a null name stored as empty. A resolved name yields the
        /// DataTable itself, which a suffix lookup can then step through with Create.
        /// </summary>
        internal sealed class DataSetNode : ValueNode
        {
            private readonly DataSet dataSet;
            private readonly Dictionary<string, object> tables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            public DataSetNode(DataSet data)
            {
                dataSet = data;

                foreach (DataTable table in data.Tables)
                    tables[table.TableName ?? string.Empty] = table;
            }

            protected override bool IsCurrentSource(object data)
                => data == dataSet;

            protected override ValueNode CreateFallback(object data)
                => TypeDescriptorNode.FromDescriptor(data);

            public override bool TryResolve(object data, string name, out object value)
            {
                if (tables.TryGetValue(name, out value))
                    return true;

                return base.TryResolve(data, name, out value);
            }
        }

        /// <summary>
        /// Keys are converted with ToString. Items that are not DictionaryEntry values, and entries
        /// with a null key, are skipped; for keys that differ only in case, the later entry wins.
        /// </summary>
        internal sealed class DictionaryEntryNode : ValueNode
        {
            private readonly IEnumerable source;
            private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            public DictionaryEntryNode(IEnumerable data)
            {
                source = data;
                
                foreach (var v in data)
                {
                    if (v is DictionaryEntry entry && entry.Key != null)
                        values[entry.Key.ToString()] = entry.Value;
                }
            }

            protected override bool IsCurrentSource(object data)
                => data == source;

            protected override ValueNode CreateFallback(object data)
                => TypeDescriptorNode.FromDescriptor(data);

            public override bool TryResolve(object data, string name, out object value)
            {
                if (values.TryGetValue(name, out value))
                    return true;

                return base.TryResolve(data, name, out value);
            }
        }

        /// <summary>
        /// Builds its column and relation tables from the view's underlying row. A relation name
        /// yields a child DataView instead of an array of rows.
        /// </summary>
        internal sealed class DataRowViewNode : DataRowNode
        {
            public DataRowViewNode(DataRowView data)
                : base(data.Row)
            {
            }

            /// <summary>
            /// Reused only for views whose rows belong to the same table.
            /// </summary>
            protected override bool IsCurrentSource(object data)
                => data is DataRowView dataRowView && base.IsCurrentSource(dataRowView.Row);

            public override bool TryResolve(object data, string name, out object value)
            {
                // The cast holds because this node only receives data that it was built from, or
                // data for which its IsCurrentSource returned true.
                var dataRowView = (DataRowView)data;

                if (TryGetColumn(dataRowView.Row, name, out value))
                    return true;

                if (TryGetRelation(name, dataRowView.Row.Table.TableName, out var childRelation))
                {
                    value = dataRowView.CreateChildView(childRelation);
                    return true;
                }

                // Goes straight to ValueNode's TryResolve, which skips DataRowNode's cast to
                // DataRow; that cast would fail for a DataRowView.
                return TryResolveBase(dataRowView, name, out value);
            }
        }

        /// <summary>
        /// Answers every name with a miss and never creates a fallback.
        /// </summary>
        internal sealed class NullNode : ValueNode
        {
            public NullNode()
            {
            }

            protected override bool IsCurrentSource(object data)
                => data == null;

            protected override ValueNode CreateFallback(object data)
                => throw new NotSupportedException();

            public override bool TryResolve(object data, string name, out object value)
            {
                value = null;
                return false;
            }
        }

        /// <summary>
        /// The name-to-ordinal map comes from the record at construction. DataReaderEnumerator
        /// passes the same reader for every row, so one map serves all rows. For duplicate column
        /// names, the later ordinal wins.
        /// </summary>
        internal sealed class DataRecordNode : ValueNode
        {
            private readonly IDataRecord record;
            private readonly Dictionary<string, int> ordinals = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            public DataRecordNode(IDataRecord data)
            {
                record = data;

                for (var i = 0; i < data.FieldCount; i++)
                    ordinals[data.GetName(i)] = i;
            }

            protected override bool IsCurrentSource(object data)
                => data == record;

            protected override ValueNode CreateFallback(object data)
                => TypeDescriptorNode.FromDescriptor(data);

            public override bool TryResolve(object data, string name, out object value)
            {
                if (ordinals.TryGetValue(name, out var index))
                {
                    // Reads from the stored record. IsCurrentSource only accepts that same object,
                    // so it is the data being resolved.
                    value = record.GetValue(index);
                    return true;
                }

                return base.TryResolve(data, name, out value);
            }
        }

        internal sealed class ObjectPropertyNode : ValueNode
        {
            private readonly Type type;
            private readonly Dictionary<string, PropertyInfo> properties = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);

            public ObjectPropertyNode(object data)
            {
                type = data.GetType();

                foreach (var p in type.GetProperties())
                {
                    // Only public readable, non-indexed properties are kept. If two of them share a
                    // name ignoring case, the first one listed is kept.
                    if (p.GetGetMethod() != null && p.GetIndexParameters().Length == 0 && !properties.ContainsKey(p.Name))
                    {
                        properties.Add(p.Name, p);
                    }
                }
            }

            /// <summary>
            /// The runtime type must match exactly; an instance of a derived type builds a new
            /// node.
            /// </summary>
            protected override bool IsCurrentSource(object data)
                => data != null && data.GetType() == type;

            /// <summary>
            /// Ends the fallback chain, because the null node always fails.
            /// </summary>
            protected override ValueNode CreateFallback(object data)
                => NullInstance;

            public override bool TryResolve(object data, string name, out object value)
            {
                if (properties.TryGetValue(name, out var value1))
                {
                    // Invokes the getter on the data passed in, with no index arguments.
                    value = value1.GetValue(data, null);
                    return true;
                }

                return base.TryResolve(data, name, out value);
            }
        }

        /// <summary>
        /// Maps column names and child relation names, ignoring case, for one table. The node is
        /// reused for every row of that table.
        /// </summary>
        internal class DataRowNode : ValueNode
        {
            private readonly DataTable table;
            private readonly Dictionary<string, int> columnIndexes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            private readonly Dictionary<string, int> relationIndexes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            public DataRowNode(DataRow data)
            {
                table = data.Table;

                for (var i = 0; i < table.Columns.Count; i++)
                    columnIndexes[table.Columns[i].ColumnName] = i;

                for (var i = 0; i < table.ChildRelations.Count; i++)
                    relationIndexes[table.ChildRelations[i].RelationName] = i;
            }

            /// <summary>
            /// Tables are compared by reference, so rows from another table with the same columns
            /// still get a new node.
            /// </summary>
            protected override bool IsCurrentSource(object data)
                => data is DataRow dataRow && dataRow.Table == table;

            protected override ValueNode CreateFallback(object data)
                => TypeDescriptorNode.FromDescriptor(data);

            protected bool TryGetColumn(DataRow dataRow, string name, out object value)
            {
                if (columnIndexes.TryGetValue(name, out var index))
                {
                    value = dataRow[index];
                    return true;
                }

                value = null;
                return false;
            }

            /// <summary>
            /// First looks for a relation with that name. Otherwise it looks for a child relation
            /// whose parent table is named tableName and whose child table's name equals name
            /// exactly, using ordinal == and not the dictionaries' case-insensitive comparison.
            /// </summary>
            protected bool TryGetRelation(string name, string tableName, out DataRelation dataRelation)
            {
                if (relationIndexes.TryGetValue(name, out var index))
                {
                    dataRelation = table.ChildRelations[index];
                }
                else
                {
                    dataRelation = table.ChildRelations
                        .OfType<DataRelation>()
                        .FirstOrDefault(r => r.ParentTable.TableName == tableName && r.ChildTable.TableName == name);
                }

                return dataRelation != null;
            }

            protected bool TryResolveBase(object data, string name, out object value)
                => base.TryResolve(data, name, out value);

            public override bool TryResolve(object data, string name, out object value)
            {
                var dataRow = (DataRow)data;

                if (TryGetColumn(dataRow, name, out value))
                    return true;

                if (TryGetRelation(name, dataRow.Table.TableName, out var childRelation))
                {
                    // GetChildRows returns a DataRow array. Create treats that array as an
                    // IEnumerable, so a suffix lookup can step through it.
                    value = dataRow.GetChildRows(childRelation);
                    return true;
                }

                return TryResolveBase(data, name, out value);
            }
        }
    }
}
