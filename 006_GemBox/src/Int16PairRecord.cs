using System.IO;
using System.Text;

/// <summary>
/// The record size is fixed at 4 bytes: two little-endian 16-bit values.
/// </summary>
[VariableSize(Size = 4)]
internal sealed class Int16PairRecord : BinaryRecord2
{
    private short first;

    private short second;

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="Int16PairRecord"/> class.
    /// </summary>
    public Int16PairRecord()
    {
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Gets the <see cref="first"/> value.
    /// </summary>
    public short GetFirst()
    {
        return this.first;
    }

    /// <summary>
    /// Sets the <see cref="first"/> value.
    /// </summary>
    public void SetFirst(short value)
    {
        this.first = value;
    }

    /// <summary>
    /// Gets the <see cref="second"/> value.
    /// </summary>
    public short GetSecond()
    {
        return this.second;
    }

    /// <summary>
    /// Sets the <see cref="second"/> value.
    /// </summary>
    public void SetSecond(short value)
    {
        this.second = value;
    }

    /// <summary>
    /// Reads the record.
    /// </summary>
    /// <param name="reader">This value represents a binary reader.</param>
    public override void Read(BinaryReader reader)
    {
        this.SetFirst(reader.ReadInt16());
        this.SetSecond(reader.ReadInt16());
    }

    /// <summary>
    /// Writes the record.
    /// </summary>
    /// <param name="writer">This value represents a binary writer.</param>
    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.GetFirst());
        writer.Write(this.GetSecond());
    }

    /// <summary>
    /// Dumps the record.
    /// </summary>
    /// <param name="buffer">This value represents a string buffer.</param>
    public override void Dump(StringBuilder buffer)
    {
        // Append the base's dump.
        base.Dump(buffer);

        // The base dump comes first, then one line for each field.
        buffer.AppendLine(ResourceStrings.GetString(-1865299373) + this.GetFirst());
        buffer.AppendLine(ResourceStrings.GetString(-1865299368) + this.GetSecond());
    }

    #endregion
}
