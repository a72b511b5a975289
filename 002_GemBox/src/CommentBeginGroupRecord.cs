internal sealed partial class CommentBeginGroupRecord : CommentRecordBase, ICommentRecord {
    /// <summary>
    /// The comment type is fixed to EMR_COMMENT_BEGINGROUP here, so every instance built through
    /// this constructor reports that type.
    /// </summary>
    public CommentBeginGroupRecord(ResourceContext2 recordType, uint size, uint dataSize, IntRect data, string text) : base(recordType, size, dataSize, EmfCommentType.EMR_COMMENT_BEGINGROUP) {
        Data = data;
        Text2 = text;
    }
    /// <summary>
    /// Copy constructor behind Copy. The base copies the shared comment fields, then the rectangle
    /// and the text come from the source.
    /// </summary>
    protected CommentBeginGroupRecord(CommentBeginGroupRecord other) : base((CommentRecordBase)other) {
        Data = other.Data;
        Text2 = other.Text2;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Type GetRuntimeType() {
        return typeof(CommentBeginGroupRecord);
    }
    public IntRect GetData() {
        return Data;
    }
    public string GetText() {
        return Text2;
    }
    /// <summary>
    /// The stream holds a rectangle, then a signed 32-bit count, then a Unicode string read with
    /// that count. Record type, size and data size come from the caller, so the stream must already
    /// sit at the rectangle.
    /// </summary>
    public static CommentBeginGroupRecord Read(System.IO.Stream stream, ResourceContext2 recordType, uint size, uint dataSize) {
        IntRect data = IntRect.Read(stream);
        int count = StreamExtensions5.ReadInt32(stream);
        string text = StreamExtensions5.ReadUnicodeString(stream, count);
        return new CommentBeginGroupRecord(recordType, size, dataSize, data, text);
    }
    public override string ToString() {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898438027));
        stringBuilder.Append(ResourceStrings.ResolveString(1898437097));
        if (AppendFields(stringBuilder)) {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Writes the base fields, a separator when the base wrote any, then the rectangle and the
    /// text. The text is appended as is, so a null text adds nothing.
    /// </summary>
    protected override bool AppendFields(System.Text.StringBuilder builder) {
        if (base.AppendFields(builder)) {
            builder.Append(ResourceStrings.ResolveString(1898437567));
        }
        builder.Append(ResourceStrings.ResolveString(1898438463));
        builder.Append(GetData().ToString());
        builder.Append(ResourceStrings.ResolveString(1898438062));
        builder.Append(GetText());
        return true;
    }
    public static bool operator !=(CommentBeginGroupRecord left, CommentBeginGroupRecord right) {
        return !(left == right);
    }
    public static bool operator ==(CommentBeginGroupRecord left, CommentBeginGroupRecord right) {
        return (object)left == (object)right || (object)left != null && left.Equals(right);
    }
    public override int GetHashCode() {
        // Mixes the base hash with the rectangle and text hashes. The default string comparer
        // gives a null text a hash of zero instead of throwing.
        return (base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<IntRect>.Default.GetHashCode(Data)) * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(Text2);
    }
    public override bool Equals(object other) {
        return Equals(other as CommentBeginGroupRecord);
    }
    public sealed override bool Equals(CommentRecordBase other) {
        return ((object)this).Equals((object)other);
    }
    public bool Equals(CommentBeginGroupRecord other) {
        // Text is compared with the default string comparer, which is ordinal and treats two null
        // texts as equal.
        return (object)this == (object)other || (base.Equals((CommentRecordBase)other) && System.Collections.Generic.EqualityComparer<IntRect>.Default.Equals(Data, other.Data) && System.Collections.Generic.EqualityComparer<string>.Default.Equals(Text2, other.Text2));
    }
    public override CommentBeginGroupRecord Copy() {
        return new CommentBeginGroupRecord(this);
    }
}
