/*
 * Keeps one shared table that maps 16-byte keys to name tables, storing each key in the underlying
 * Hashtable as the string made by decoding its bytes as UTF-8. Instance builds the table on first
 * use and registers two name tables, under KeyPrimary and KeySecondary. LookupName goes through
 * Find and falls back to one fixed label when either the key or the id is not found.
 */
using System.Collections;
using System.Diagnostics;
using System.Text;

/// <summary>Maps property set identifiers to their property name tables (<see cref="Hashtable"/>).</summary>
internal sealed class ResourceMap : Hashtable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static ResourceMap instance;

    // F29F85E0-4FF9-1068-AB91-08002B27B3D9
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly byte[] KeyPrimary = new byte[]
        {242, 159, 133, 224, 79, 249, 16, 104, 171, 145, 8, 0, 43, 39, 179, 217};

    // D5CDD502-2E9C-101B-9397-08002B2CF9AE
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly byte[] KeySecondary = new byte[]
        {213, 205, 213, 2, 46, 156, 16, 27, 147, 151, 8, 0, 43, 44, 249, 174};

    // D5CDD505-2E9C-101B-9397-08002B2CF9AE
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly byte[] KeyTertiary = new byte[]
        {213, 205, 213, 5, 46, 156, 16, 27, 147, 151, 8, 0, 43, 44, 249, 174};

    // ------------------------------------------------------------------------------------------ //
    // ---------------------------------------- INITIALIZE -------------------------------------- //
    // ------------------------------------------------------------------------------------------ //

    public ResourceMap() {
    }

    public static ResourceMap Instance()
    {
        if (instance == null)
        {
            // The table is filled before it is stored in instance, so a later call sees both
            // tables already registered.
            var table = new ResourceMap();
            table.Register(KeyPrimary, StringMap.LoadCodeNames());
            table.Register(KeySecondary, StringMap.LoadBaseNames());
            instance = table;
        }

        return instance;
    }

    public static string LookupName(byte[] key, long id)
    {
        // Find gives null for a key with no registered table, because the Hashtable indexer
        // returns null for a missing key.
        var map = Instance().Find(key);

        if (map == null)
        {
            return StringTable.GetLabel(-535633417);
        }

        return (string)map.Get(id) ?? StringTable.GetLabel(-535633417);
    }

    public StringMap Find(byte[] key)
    {
        return (StringMap)this[Encoding.UTF8.GetString(key)]!;
    }

    public object Find(object key)
    {
        // A key that is not a byte array makes this cast throw InvalidCastException.
        return Find((byte[])key);
    }

    public object Register(byte[] key, StringMap map)
    {
        // Registering the same key again replaces the earlier table.
        this[Encoding.UTF8.GetString(key)] = map;
        return map;
    }

    public object Register(object key, object map)
    {
        return Register((byte[])key, (StringMap)map);
    }
}
