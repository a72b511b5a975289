internal sealed partial class ConfigFile : cgq<ConfigFile> {
    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public ConfigFile() : this(0u) {
    }

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public ConfigFile(uint size) {
        // The header is created first so Header() never returns null before Deserialize or
        // CreateDefault replaces it.
        Header(new dns(size));
    }

    public dns Header() {
        return lkj;
    }
    public void Header(dns value) {
        lkj = value;
    }

    public string ToText() {
        return Section().ToString();
    }
    public void Header(string value) {
        Section(ConfigFile.ConfigSection.llb(value));
    }
    public ConfigFile.ConfigSection Section() {
        return lkk;
    }
    public void Section(ConfigFile.ConfigSection value) {
        lkk = value;
    }
    public static ConfigFile CreateDefault() {
        ConfigFile thumbnail = new ConfigFile();
        thumbnail.Header(dns.acsk());
        thumbnail.Section(ConfigFile.ConfigSection.llj());
        return thumbnail;
    }

    /// <summary>
    /// The header is read uncompressed from the reader; everything after it is treated as one
    /// compressed block and inflated in memory.
    /// </summary>
    public override void Deserialize(System.IO.BinaryReader binaryReader) {
        Header().__nbe6f7a33ea8e6ae60b008a60(binaryReader);
        using (System.IO.MemoryStream memoryStream = ajc.lwq(binaryReader.BaseStream)) {
            // The whole inflated stream is decoded as text, so its length is taken from the
            // in-memory stream rather than from the header.
            Header(eaz.aflz(new System.IO.BinaryReader(memoryStream), (uint) memoryStream.Length, (System.Text.Encoding) null));
        }
    }

    /// <summary>
    /// Mirrors Deserialize: header first, then the section text as UTF-8, compressed.
    /// </summary>
    public override void Serialize(System.IO.BinaryWriter binaryWriter) {
        Header().__nbe6f7a33ea8e6ae60b008a60(binaryWriter);
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(ToText()));
        try {
            using (System.IO.MemoryStream compressedMemoryStream = ajc.lwr(memoryStream)) {
                // Only the bytes from the current position to the end are written, so any prefix
                // left in the compressed stream's buffer is skipped.
                binaryWriter.Write(compressedMemoryStream.GetBuffer(), (int) compressedMemoryStream.Position, (int) (compressedMemoryStream.Length - compressedMemoryStream.Position));
            }
        }
        finally { System.IDisposable memoryStream_ = memoryStream as System.IDisposable; if (memoryStream_ != null) memoryStream_.Dispose(); }
    }

    public sealed partial class ConfigSection {
        private ConfigSection() {
            lkx = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Each entry is written on its own line; the first two values end with a closing quote
        /// whose opening quote is part of the label text. Extra properties follow in list order,
        /// and the trailing block is appended only when it is not null.
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(ebf.afmt(-693464168));
            sb.Append(lkz()).Append('"').AppendLine();
            sb.Append(ebf.afmt(-693464204)).Append(lla()).Append('"').AppendLine();
            sb.Append(ebf.afmt(-693464240)).Append(llb()).AppendLine();
            sb.Append(ebf.afmt(-693464266)).Append(llc()).AppendLine();
            sb.Append(ebf.afmt(-693464298)).Append(lld()).AppendLine();
            sb.Append(ebf.afmt(-693464326)).Append(llf()).AppendLine();
            sb.Append(ebf.afmt(-693464360)).Append(llg()).AppendLine();
            sb.Append(ebf.afmt(-693464386)).Append(llh()).AppendLine();
            foreach (System.Collections.Generic.KeyValuePair<string, string> property in anjk) {
                sb.Append(ebf.afmt(-693464447)).Append(property.Key).Append(ebf.afmt(-693385688)).Append(property.Value).AppendLine();
            }

            if (anjl != null) sb.AppendLine(anjl);

            return sb.ToString();
        }
    }
}
