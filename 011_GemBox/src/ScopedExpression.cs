/*
 * An expression whose result table and storage are loaded from the host reader. Load picks how to
 * read the table from the next type tag, then reads storage inside the binding's resource scope
 * and sizes it to the table. Cells are read on first request and cached in their table. Cloning
 * and emitting throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ScopedExpression : ExpressionBase {
    /// <summary>
    /// Only hyperlink contexts get storage and the lazy flag at construction; other kinds start
    /// with null storage until Load assigns it.
    /// </summary>
    internal ScopedExpression(ExprScope scope, ContextKind kind, bool lazy) : base(scope, kind) {
        if (kind == ContextKind.Hyperlink) {
            storage = new ExprStorage(this);
            isLazy = lazy;
        }
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public override NodeKindCode GetKindCode() {
        return NodeKindCode.Picture;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public override ResultTable Results() {
        return resultTable;
    }

    protected override ProviderInfo Provider => this.Storage();

    public ExprStorage Storage() {
        return storage;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal override ICollection<Dependency> Dependencies() {
        return EmptyBytes<Dependency>.Instance;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal override ExpressionBase Parent() {
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    protected override Target Target() {
        return null;
    }

    protected override ExpressionBase Clone() {
        throw new NotSupportedException();
    }

    protected override void Load() {
        Binding binding = new Binding(this);
        int type = Host().Reader().PeekType();
        // Type 37 is walked entry by entry through ReadTable, type 120 is read as a complete
        // table, and any other type throws.
        switch (type) {
            case 37:
                resultTable = ReadTable(this, binding);
                break;
            case 120:
                resultTable = Host().Reader().ReadResultTable();
                break;
            default:
                throw new NotSupportedException();
        }
        using (Resources.ResourceScope scope = Host().Reader().Open(binding)) {
            storage = new ExprStorage(Host().Reader().ReadStorage(), binding);
        }
        // Resize must come after the table is loaded because it uses the table's count.
        storage.Resize(resultTable.Count());
    }

    private static ResultTable ReadTable(ExpressionBase expression, Binding binding) {
        // The host is reset before reading. Each loop step records an entry's position and then
        // seeks past its column's data; the loop stops at type 116 with all entries collected.
        expression.Host().Reset(null, null);
        Reader reader;
        List<Entry> entries = new List<Entry>();
        using (Resources.ResourceScope scope = (reader = expression.Host().Reader()).Open(binding)) {
            while (true) {
                reader.Next();
                if (reader.PeekType() == 116) {
                    return new ResultTable(entries);
                }
                long position = reader.Position();
                ColumnId columnId = reader.ReadColumnId();
                Column column = binding[columnId];
                entries.Add(binding.CreateEntry(column, position));
                reader.Seek(position, column, true);
            }
        }
    }

    protected override long Write(Output output) {
        // The returned position is the table's offset: the freshly written one in lazy mode,
        // otherwise the host source's existing offset.
        long position = isLazy ? output.Write(resultTable) : Host().Source().Offset();
        storage.Flush();
        output.Write(storage.Data());
        return position;
    }

    internal void SetResults(ResultTable results) {
        resultTable = results;
        SetCount(results.Count());
    }

    protected override Reference GetReference(int index) {
        Table table;
        int row;
        // An index not found in the table gives null. A cell not yet loaded is read by its key and
        // stored back, so later calls reuse it.
        if (resultTable.TryFind(index, out table, out row)) {
            Cell cell = table[row];
            if (cell.IsLoaded()) {
                return new Reference(this, index, cell);
            }
            table.SetCell(row, cell = Host().Reader().ReadCell(table.CellKey(row)));
            return new Reference(this, index, cell);
        }
        return null;
    }

    internal override Emitter Emit(Context context, ExprScope scope) {
        throw new NotSupportedException();
    }
}
