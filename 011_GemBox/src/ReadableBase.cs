/*
 * Base for record types that are created by type and filled from a binary reader through their
 * read override.
 */
using System.IO;

internal abstract class ReadableBase<T> : eey where T : ReadableBase<T>, new()
{
    protected ReadableBase()
    {
    }

    public static T ReadFrom(BinaryReader reader)
    {
        var instance = new T();
        instance.__na20986181cd3e2da78905b1e(reader);
        return instance;
    }
}
