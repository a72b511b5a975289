/*
 * A record that begins with a 16-bit key. The key is read and written before a body that
 * subclasses supply through ReadBody and WriteBody.
 */
using System.Diagnostics;

internal abstract partial class KeyedRecord<T> :
    ChunkBase<T>
    where T : KeyedRecord<T>, new()
{
    private readonly Constraint<ushort> keyConstraint;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort key;

    protected KeyedRecord(Constraint<ushort> keyConstraint)
    {
        this.keyConstraint = keyConstraint;
    }

    public virtual ushort GetKey()
    {
        return this.key;
    }

    /// <summary>
    /// Tests the value from PeekUInt16 against a fresh T's constraint and returns null when it
    /// fails. Otherwise it reads the full record, key first.
    /// </summary>
    public static T TryRead(Reader reader)
    {
        T result = new T();
        if (!result.keyConstraint.IsSatisfied(reader.PeekUInt16()))
        {
            return default(T);
        }
        result.ReadFrom(reader);
        return result;
    }

    public override void ReadFrom(Reader reader)
    {
        this.SetKey(reader.ReadUInt16());
        this.ReadBody(reader);
    }

    /// <summary>
    /// Writes through GetKey, so a subclass that overrides GetKey changes the key that is written.
    /// </summary>
    public override void WriteTo(BinaryStringWriter writer)
    {
        writer.Write(this.GetKey());
        this.WriteBody(writer);
    }

    protected virtual void ReadBody(Reader reader)
    {
    }

    protected virtual void WriteBody(BinaryStringWriter writer)
    {
    }
}
