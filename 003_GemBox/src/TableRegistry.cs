/*
 * Keeps one shared catalogue of table kinds, each known by an identifier from StringTable and by
 * its .NET type, together with the factory that reads it from an OpenTypeReader. The constructor
 * registers the built-in kinds once, when the static instance is created. Callers then create a
 * table by identifier or by type, or map a type back to its identifier with GetName.
 */
using System;
using System.Collections.Generic;

internal sealed class TableRegistry
{
    /// <summary>
    /// These three dictionaries are filled side by side in Register: one keyed by identifier, one
    /// mapping type to identifier, and one keyed by type.
    /// </summary>
    private readonly Dictionary<string, Func<OpenTypeReader, TableBase>> factoriesById = new Dictionary<string, Func<OpenTypeReader, TableBase>>();
    private readonly Dictionary<Type, string> namesByType = new Dictionary<Type, string>();
    private readonly Dictionary<Type, Func<OpenTypeReader, TableBase>> factoriesByType = new Dictionary<Type, Func<OpenTypeReader, TableBase>>();

    public TableRegistry()
    {
        // Initialize all available core tables.
        this.Register(StringTable.GetLabel(-535606557), eqn.axce);
        this.Register(StringTable.GetLabel(-535594588), CmapCollection.Read);
        this.Register(StringTable.GetLabel(-535594555), gew.bgfp);
        this.Register(StringTable.GetLabel(-535594640), axl.yau);
        this.Register(StringTable.GetLabel(-535594874), ans.vqf);
        this.Register(StringTable.GetLabel(-535594279), BitmapHeader.ReadFromFile);
        this.Register(StringTable.GetLabel(-535594284), DualTable.ncv);
        this.Register(StringTable.GetLabel(-535594831), hrc.bqvj);
        this.Register(StringTable.GetLabel(-535594806), Os2Table.ReadOs2Table);
        this.Register(StringTable.GetLabel(-535594289), UIntBuffer.beci);
        this.Register(StringTable.GetLabel(-535594246), FontTableCollection.aehj);
        this.Register(StringTable.GetLabel(-535605022), RuleSet2.ReadFrom);
        this.Register(StringTable.GetLabel(-535594529), SymbolTable.OpenFromContainer);
        this.Register(StringTable.GetLabel(-535594550), khb.cfze);
        this.Register(StringTable.GetLabel(-535605240), CellRef.avif);
        this.Register(StringTable.GetLabel(-535605245), MatchState.cdyf);
        this.Register(StringTable.GetLabel(-535594251), fnq.bcab);
        this.Register(StringTable.GetLabel(-535594272), EmbeddedData.Load);
        this.Register(StringTable.GetLabel(-535594469), gfi.bghf);
        this.Register(StringTable.GetLabel(-535605186), PropertyGroup.ReadFromPackage);
        this.Register(StringTable.GetLabel(-535594352), bes.zzq);
        this.Register(StringTable.GetLabel(-535601596), CollectionTable.Open);
        this.Register(StringTable.GetLabel(-535601537), PackageEntries.OpenFromPackage);
    }

    private static readonly TableRegistry instance = new TableRegistry();
    public static TableRegistry GetInstance() => instance;


    public string GetName(Type type)
    {
        this.namesByType.TryGetValue(type, out var id);
        // An unregistered type leaves id at its default, so null is returned.
        return id;
    }

    public string GetName<TType>()
    {
        this.namesByType.TryGetValue(typeof(TType), out var id);
        return id;
    }

    /// <summary>
    /// GetTypes and GetNames enumerate the keys and values of the same dictionary, so they line up
    /// pair by pair while the registry is unchanged.
    /// </summary>
    internal IEnumerable<Type> GetTypes() => this.namesByType.Keys;

    internal IEnumerable<string> GetNames() => this.namesByType.Values;

    private void Register<T>(string id, Func<OpenTypeReader, T> constructor) where T : TableBase
    {
        lock (this.factoriesById)
        {
            // A repeated identifier is ignored, so the first factory registered under it wins.
            // Registering one type under two identifiers would make namesByType.Add throw.
            if (!this.factoriesById.ContainsKey(id))
            {
                // Func is covariant in its result, and T is a class deriving from TableBase, so
                // the factory can be stored as returning TableBase.
                this.factoriesById.Add(id, constructor);
                this.namesByType.Add(typeof(T), id);
                this.factoriesByType.Add(typeof(T), constructor);
            }
        }
    }

    internal TableBase Create(string id, OpenTypeReader context)
    {
        if (!this.factoriesById.TryGetValue(id, out var constructor))
            return new UnknownRecord2(id);
        return constructor(context);
    }

    internal TTable Create<TTable>(OpenTypeReader context) where TTable : TableBase
    {
        if (this.factoriesByType.TryGetValue(typeof(TTable), out var constructor))
            return (TTable)constructor(context);
        // Shouldn't happen.
        throw new Exception(StringTable.GetLabel(-535594474));
    }
}
