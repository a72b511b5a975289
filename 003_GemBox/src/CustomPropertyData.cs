/// <summary>
/// Adds a mutable name to a RecordWriter and compares instances by name, id, error code and
/// payload.
/// </summary>
internal sealed class CustomPropertyData : RecordWriter {
    private string name;
    public CustomPropertyData() {
        name = null;
    }
    /// <summary>
    /// The TaggedValue constructors start with an empty name while the parameterless one starts
    /// with null, and IsEqualTo treats those two as different.
    /// </summary>
    public CustomPropertyData(TaggedValue value) : this(value, string.Empty) {
    }
    public CustomPropertyData(TaggedValue value, string name) : base(value) {
        this.name = name;
    }
    public string GetName() {
        return name;
    }
    public void SetName(string newName) {
        name = newName;
    }
    public bool IsEqualTo(object other) {
        // The cast throws for an argument of another type, and a null argument fails at the first
        // GetName call.
        CustomPropertyData data = (CustomPropertyData) other;
        string otherName = data.GetName();
        string ownName = GetName();
        bool namesEqual = true;
        // Null-aware name check: two null names match, and a null name never matches a non-null
        // one.
        if (otherName == null) {
            namesEqual = (ownName == null);
        }
        else {
            namesEqual = otherName.Equals(ownName);
        }
        return namesEqual && data.GetId() == GetId()
            && data.GetErrorCode() == GetErrorCode()
            && data.GetPayload().Equals(GetPayload());
    }
    public override int GetHashCode() {
        // Only the id feeds the hash, so records that IsEqualTo deems equal share a hash.
        return (int) GetId();
    }
}
