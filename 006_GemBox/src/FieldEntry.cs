internal readonly partial struct FieldEntry {
    /// <summary>
    /// Being a readonly struct, an entry is fixed once built: all five values come from this
    /// constructor, and Data may be any object, including null.
    /// </summary>
    public FieldEntry(string name, GemBox.Document.Field startField, GemBox.Document.Field endField, bool isNested, object data) {
        this.name = name;
        this.startField = startField;
        this.endField = endField;
        this.isNested = isNested;
        this.data = data;
    }

    public string Name() {
        return name;
    }

    public GemBox.Document.Field StartField() {
        return startField;
    }

    public GemBox.Document.Field EndField() {
        return endField;
    }

    public bool IsNested() {
        return isNested;
    }

    public object Data() {
        return data;
    }
}
