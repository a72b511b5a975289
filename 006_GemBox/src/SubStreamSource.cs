/*
 * Describes stored content as an offset and length within a source reached through the decode
 * context. Both methods resolve the resource holder through the czfj and cytl chain and throw
 * ObjectDisposedException when that yields null. CreateStream returns a StreamOpener, either this
 * one or one built by the source's aflf. OpenStream returns a readable stream, either from that
 * opener's bunf or a SubStream over the holder's owner.
 */
using System.IO;

internal sealed class SubStreamSource : StreamOpener
{
    private readonly long offset;
    private readonly long length;
    public SubStreamSource(long offset, long length)
    {
        this.offset = offset;
        this.length = length;
    }

    // Returns the length of the content.
    public long GetLength()
    {
        return length;
    }
    public StreamOpener CreateStream(DecodeContext2 context, bool reuseDetached)
    {
        ResourceHolder2 holder = context.czfj?.cytl?.cyiw.comm();
        if (holder == null)
        {
            throw new global::System.ObjectDisposedException(ResourceStrings.GetString(-1864736328));
        }
        // With reuseDetached set and a detached holder, this same object is returned instead of
        // asking the source for a new opener.
        if (reuseDetached && holder.IsDetached())
        {
            return this;
        }
        return holder.GetSource().aflf(offset, GetLength(), context, holder);
    }

    // Returns an input stream for reading the stored content.
    public override Stream OpenStream(DecodeContext2 context)
    {
        ResourceHolder2 holder = context.czfj?.cytl?.cyiw.comm();
        if (holder == null)
        {
            throw new global::System.ObjectDisposedException(ResourceStrings.GetString(-1864736328));
        }
        // When the source's aflg check passes, reading goes through an opener from aflf; otherwise
        // a SubStream reads offset..offset+length straight from the holder's owner.
        if (holder.GetSource().aflg(context, holder))
        {
            return holder.GetSource().aflf(offset, GetLength(), context, holder).bunf();
        }
        return new SubStream(offset, GetLength(), holder.GetOwner(), true);
    }
}
