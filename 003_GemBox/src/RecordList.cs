/// <summary>
/// A list of PointList items that joins their formatted text into one string.
/// </summary>
internal sealed class RecordList : System.Collections.Generic.List<PointList> {
    private RecordList() {
    }

    public RecordList(int initialCapacity = 0) : base(initialCapacity) {
    }

    public RecordList(System.Collections.Generic.IEnumerable<PointList> collection) : base(collection) {
    }

    public string JoinFormatted(int indentLevel) {
        string result = string.Empty;

        foreach (var line in this) {
            // Each item gets the same separator appended, including the last; an empty list
            // returns an empty string.
            result = result + line.Format(indentLevel) + StringTable.GetLabel(-535622479);
        }

        return result;
    }
}
