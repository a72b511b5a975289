/*
 * Maps document nodes to two kinds of encoders and keeps a set of known nodes that can be searched
 * by extension or by name list. It also keeps a bag of parser items whose largest Length serves as
 * a version number. Setting either encoder also registers the node, so every node with an encoder
 * is findable by the search methods. Encoder lookups return null for unknown nodes instead of
 * throwing.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The handler set is guarded by one static lock shared by every instance, while the maps are
/// concurrent. Lookups read the set under the same lock.
/// </summary>
internal sealed class FontRegistry
{
    private static readonly object SyncRoot = new object();

    private readonly ConcurrentDictionary<IDocumentNode, EncoderBase> embeddedImagesDictionary = new ConcurrentDictionary<IDocumentNode, EncoderBase>();
    private readonly ConcurrentDictionary<IDocumentNode, ImageEncoderBase> contextFactoryDictionary = new ConcurrentDictionary<IDocumentNode, ImageEncoderBase>();
    private readonly System.Collections.Generic.HashSet<IDocumentNode> drawingModels = new System.Collections.Generic.HashSet<IDocumentNode>();
    private ConcurrentBag<IBufferParser> relationships = new ConcurrentBag<IBufferParser>();
    private int shapeId;

    internal int GetVersion() => shapeId;

    private void SetVersion(int value) => shapeId = value;

    public IEnumerable<IDocumentNode> GetKeys() => drawingModels;

    internal IEnumerable<IBufferParser> GetItems() => relationships;

    internal IEnumerable<System.Collections.Generic.KeyValuePair<IDocumentNode, EncoderBase>> SecondaryPairs => embeddedImagesDictionary;

    internal IEnumerable<System.Collections.Generic.KeyValuePair<IDocumentNode, ImageEncoderBase>> PrimaryPairs => contextFactoryDictionary;

    public void RegisterKey(IDocumentNode key)
    {
        // The searches call Contains on each node's names and extensions, so both lists are
        // required up front.
        Guard.AssertNotNull(key, nameof(key));
        Guard.AssertNotNull(key.GetNames(), "key.TypeId()");
        Guard.AssertNotNull(key.GetExtensions(), "key.PartUri()");

        lock (SyncRoot)
        {
            if (!drawingModels.Contains(key))
                drawingModels.Add(key);
        }
    }

    public IDocumentNode FindByName(string path)
    {
        Guard.AssertNotNullOrEmpty(path, nameof(path));

        // One leading dot is dropped, so .PNG and png match the same extension without regard to
        // case.
        if (path[0] == '.')
            path = path.Substring(1);

        lock (SyncRoot)
            return System.Linq.Enumerable.FirstOrDefault(drawingModels, m => System.Linq.Enumerable.Contains(m.GetExtensions(), path, System.StringComparer.OrdinalIgnoreCase));
    }

    public IDocumentNode FindIgnoreCase(string contentType)
    {
        string c = contentType;
        lock (SyncRoot)
            return System.Linq.Enumerable.FirstOrDefault(drawingModels, m => System.Linq.Enumerable.Contains(m.GetNames(), c, System.StringComparer.OrdinalIgnoreCase));
    }

    public void SetPrimary(IDocumentNode key, ImageEncoderBase value)
    {
        Guard.AssertNotNull(key, "key");
        Guard.AssertNotNull(value, "value");

        RegisterKey(key);
        // A later value for the same node replaces the earlier one.
        contextFactoryDictionary.AddOrUpdate(key, value, (a, b) => value);
    }

    public void SetSecondary(IDocumentNode key, EncoderBase value)
    {
        Guard.AssertNotNull(key, "key");
        Guard.AssertNotNull(value, "value");

        RegisterKey(key);
        embeddedImagesDictionary.AddOrUpdate(key, value, (a, b) => value);
    }

    public void ResetItems()
    {
        // Swaps in an empty bag but leaves the version number as it was.
        relationships = new ConcurrentBag<IBufferParser>();
    }

    public void AddItem(IBufferParser relationship)
    {
        Guard.AssertNotNull(relationship, "relationship");
        relationships.Add(relationship);
        UpdateVersion();
    }

    public ImageEncoderBase GetPrimary(IDocumentNode key)
    {
        Guard.AssertNotNull(key, "key");

        if (!contextFactoryDictionary.TryGetValue(key, out var factory))
            return null;

        return factory;
    }

    public EncoderBase GetSecondary(IDocumentNode key)
    {
        Guard.AssertNotNull(key, "key");

        if (!embeddedImagesDictionary.TryGetValue(key, out var provider))
            return null;

        return provider;
    }

    private void UpdateVersion()
    {
        // The version is recomputed over all items after each add; with lengths 4 and 9 in the bag
        // it becomes 9.
        SetVersion(System.Linq.Enumerable.Max(GetItems(), r => r.Length()));
    }
}
