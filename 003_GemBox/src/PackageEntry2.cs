/*
 * Keeps a named entry whose content lives in a MemoryStream. Store and Clone rely on Data being
 * rewound: Store writes from position zero and rewinds afterwards, and Clone round-trips the
 * content through Store into a new stream and then through Load.
 */
using System.IO;

internal sealed class PackageEntry2 : IStreamSerializable {
    private string name;

    private MemoryStream data;

    public PackageEntry2(string name) {
        SetName(name);
    }

    public string GetName() {
        return name;
    }

    private void SetName(string a) {
        name = a;
    }

    public System.IO.MemoryStream Data {
        get {
            return data;
        }
        private set {
            data = value;
        }
    }

    public IStreamSerializable Clone() {
        PackageEntry2 cwe39 = new PackageEntry2(GetName());
        MemoryStream stream = new MemoryStream();
        Store(stream);
        // Rewinding is needed so that Load reads what Store has just written.
        stream.Position = 0L;
        cwe39.Load(stream);
        return cwe39;
    }

    /// <summary>
    /// Copy the stream.
    /// </summary>
    /// <param name="stream">The source stream.</param>
    public void Load(Stream stream) {
        Data = StreamCopier.abqo(stream);
        Data.Position = 0L;
    }

    /// <summary>
    /// Copies to the specified stream.
    /// </summary>
    /// <param name="stream">The destination stream.</param>
    public void Store(Stream stream) {
        // An entry with no data writes nothing.
        if (Data != null) {
            Data.Position = 0L;
            Data.CopyTo(stream);
            Data.Position = 0L;
        }
    }

    public void SetData(MemoryStream memoryStream, string path) {
        // The stream is kept as given, without rewinding, unlike in Load.
        Data = memoryStream;
        SetName(path);
    }
}
