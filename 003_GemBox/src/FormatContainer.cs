/*
 * Holds four optional format parts and a cache of per-format metadata objects. Copy and the
 * copying constructor produce a deep copy: each cached metadata value is replaced by its own
 * Transform result, and each non-null part by its Clone, while null parts stay null. GetOrCreate
 * fills the cache lazily, so one format key keeps returning the same metadata instance until the
 * container is copied.
 */
using System.Collections.Generic;

internal sealed class FormatContainer : XmlPayloadBase<FormatContainer> {
    private EntryCollection formatA;

    private XmlPayload formatB;

    private FileHeader2 formatC;

    private NoteCollection formatD;

    private readonly Dictionary<IStringList, ISelfTransform> metadata = new Dictionary<IStringList, ISelfTransform>();

    /// <summary>
    /// Initializes a new instance of the <see cref="FormatContainer"/> class.
    /// </summary>
    internal FormatContainer() {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FormatContainer"/> class.
    /// </summary>
    internal FormatContainer(FormatContainer source) {
        // Keys are shared with the source; only the values are transformed.
        foreach (KeyValuePair<IStringList, ISelfTransform> pair in source.metadata) {
            metadata.Add(pair.Key, pair.Value.Transform());
        }
        SetFormatA(source.GetFormatA()?.Clone());
        SetFormatC(source.GetFormatC()?.Clone());
        SetFormatD(source.GetFormatD()?.Clone());
        SetFormatB(source.GetFormatB()?.Clone());
    }

    public EntryCollection GetFormatA() {
        return formatA;
    }

    public void SetFormatA(EntryCollection value) {
        formatA = value;
    }

    public XmlPayload GetFormatB() {
        return formatB;
    }

    public void SetFormatB(XmlPayload value) {
        formatB = value;
    }

    public FileHeader2 GetFormatC() {
        return formatC;
    }

    public void SetFormatC(FileHeader2 value) {
        formatC = value;
    }

    public NoteCollection GetFormatD() {
        return formatD;
    }

    public void SetFormatD(NoteCollection value) {
        formatD = value;
    }

    public FormatContainer Copy() {
        return new FormatContainer(this);
    }

    /// <summary>
    /// Gets the metadata.
    /// </summary>
    /// <typeparam name="TFormatMetadata"></typeparam>
    /// <typeparam name="TFormatFrameMetadata"></typeparam>
    /// <returns></returns>
    public TFormatFrameMetadata GetOrCreate<TFormatMetadata, TFormatFrameMetadata>(IDualSource<TFormatMetadata, TFormatFrameMetadata> a) where TFormatMetadata : class where TFormatFrameMetadata : class, ISelfTransform {
        ISelfTransform value;
        // The key must also implement IStringList or the cast throws InvalidCastException; a
        // cached value of another type makes the return cast throw the same way.
        if (metadata.TryGetValue((IStringList)a, out value)) {
            return (TFormatFrameMetadata)value;
        }
        // On a miss, the new object comes from the key's GetSecondary and is stored before
        // returning, so a second call finds it.
        TFormatFrameMetadata newMetadata = a.GetSecondary();
        metadata[(IStringList)a] = newMetadata;
        return newMetadata;
    }
}
