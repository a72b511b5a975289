/*
 * Holds three unrelated helper types. A generic resolver keeps a code, a length and a byte
 * payload, and hands back a value from a subclass only when the requested type fits its type
 * parameter. A chunk header reads the size of a chunk at a given offset in a ByteReader and works
 * out where its data begins and where it ends, with a static table that maps integer ids to names.
 * An abstract graph node exposes itself as a one-element set.
 */
using System;
using System.Collections.Generic;

abstract class ValueResolver<IMapping> : ResolverBase
{
    private readonly int code;
    private readonly int length;

    private readonly byte[] payload;

    protected abstract Object ReadValue();

    protected ValueResolver(int code, int length, byte[] payload)
    {
        this.code = code;
        this.length = length;
        this.payload = payload;
    }

    protected int GetCode()
    {
        return this.code;
    }

    protected int GetLength()
    {
        return this.length;
    }

    protected byte[] GetPayload()
    {
        return this.payload;
    }

    /// <summary>
    /// Checks that T is IMapping or a type assignable to it, then casts whatever ReadValue returns;
    /// that cast can still throw if the returned object is not actually a T.
    /// </summary>
    public virtual T ResolveAs<T>()
    {
        if (!typeof(IMapping).IsAssignableFrom(typeof(T)))
            throw new InvalidCastException($"{StringResources.GetString(1104291052)}{typeof(T).Name}{StringResources.GetString(1104290821)}{typeof(IMapping).Name}{StringResources.GetString(1104342097)}");

        return (T) this.ReadValue();
    }
}

abstract class ChunkHeader
{
    public static int DefaultTypeId;
    public int Size;
    protected internal ByteReader Reader;
    protected internal int BaseOffset;
    protected internal int EndOffset;
    protected internal int DataOffset;

    public static readonly string NewLine;

    static ChunkHeader()
    {
        NewLine = System.Environment.NewLine;
    }

    public static string LookupName(int id)
    {
        return ChunkHeader.NameTable2.Lookup(id);
    }

    /// <summary>
    /// Only 8 of the 16 buffer bytes are requested, and only bytes 0 to 3 feed Size. For example,
    /// offset 100 with Size 40 gives DataOffset 108 and EndOffset 140.
    /// </summary>
    public ChunkHeader(ByteReader reader, int offset)
    {
        byte[] buffer = new byte[16];
        this.Reader = reader;
        this.BaseOffset = offset;
        this.Reader.__na20ec9a4afe89a2037fefe2e(this.BaseOffset);
        this.Reader.__n9c25fa115fde987ed9a59cc7(buffer, 0, 8);
        this.DataOffset = offset + 8;
        this.Size = BoxBase.ReadInt32(buffer, 0);
        // EndOffset is set before the Size check, so a Size of 1 is rejected only after all
        // offsets are assigned.
        this.EndOffset = offset + this.Size;
        if (this.Size == 1)
            throw new ImageDecodeException(StringResources.GetString(1104306522));
    }

    /// <summary>
    /// Reads the shared static DefaultTypeId rather than any per-instance id, so every instance
    /// returns the same name, and the lookup throws if that id was never registered.
    /// </summary>
    public virtual string GetName()
    {
        return ChunkHeader.NameTable2.Lookup(ChunkHeader.DefaultTypeId);
    }

    protected internal sealed class NameTable2 : System.Collections.Generic.Dictionary<int, string>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static global::System.Collections.Generic.Dictionary<int, string> names;
        static NameTable2()
        {
            names = new global::System.Collections.Generic.Dictionary<int, string>();
            Register(1651532643, StringResources.GetString(1104306323));
            Register(1919251299, StringResources.GetString(1104306358));
            Register(1667523942, StringResources.GetString(1104306389));
            Register(1668246642, StringResources.GetString(1104306376));
            Register(1668112752, StringResources.GetString(1104306409));
            Register(1785737827, StringResources.GetString(1104306189));
            Register(1919251300, StringResources.GetString(1104306221));
            Register(1718909296, StringResources.GetString(1104306248));
            Register(1768449138, StringResources.GetString(1104306276));
            Register(1685074537, StringResources.GetString(1104306589));
            Register(1785737832, StringResources.GetString(1104306621));
            Register(1783636000, StringResources.GetString(1104306600));
            Register(1885564018, StringResources.GetString(1104306624));
            Register(1919251232, StringResources.GetString(1104306674));
            Register(1970433056, StringResources.GetString(1104306665));
            Register(1970628964, StringResources.GetString(1104306463));
            Register(1969843814, StringResources.GetString(1104306444));
            Register(1969451892, StringResources.GetString(1104306488));
            Register(2020437024, StringResources.GetString(1104306516));
        }

        public NameTable2()
        {
        }

        /// <summary>
        /// Indexer assignment means a repeated id overwrites the earlier name instead of throwing.
        /// </summary>
        static void Register(int id, string name)
        {
            ChunkHeader.NameTable2.names[id] = name;
        }

        /// <summary>
        /// Uses the dictionary indexer, so an unregistered id throws KeyNotFoundException instead
        /// of returning null.
        /// </summary>
        public static string Lookup(int id)
        {
            return ChunkHeader.NameTable2.names[id];
        }
    }
}

abstract class SingletonSource : ExpressionBase, IGroupNode, GraphNode, System.Collections.Generic.IEnumerable<GraphNode>, System.Collections.IEnumerable
{
    protected SingletonSource()
    {
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::System.Collections.Generic.HashSet<GraphNode> ThisAsSet
    {
        // Each read builds a new set holding only this node, so changes to the returned set never
        // reach the node or later reads.
        get => new global::System.Collections.Generic.HashSet<GraphNode> { this };
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public global::System.Collections.Generic.HashSet<GraphNode> ThisAsSetCopy
    {
        // Builds a fresh one-element set on every read, just like ThisAsSet.
        get => new global::System.Collections.Generic.HashSet<GraphNode> { this };
    }
}
