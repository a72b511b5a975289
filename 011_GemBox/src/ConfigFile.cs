/*
 * Holds a sectioned key=value text document in memory, and reads it from text and writes it back.
 * FromText splits the text into lines and walks them with one shared position. It reads a main
 * block of key=value lines up to the first line with an empty key, then an optional entries block
 * and an optional regions block, each opened by a header line. WriteTo writes the same layout and
 * puts a blank line and the header before each non-empty block, so the reader's stopping rules
 * match. Sections are Item subclasses that write their own line, ValueEntry and Region parse and
 * write one line each, and Clone and CreateDefault build new instances.
 */
using System.Linq;

internal sealed class ConfigFile
{
    public ConfigFile()
    {
    }

    private System.Guid id;
    public System.Guid GetId()
    {
        return this.id;
    }
    public void SetId(System.Guid value)
    {
        this.id = value;
    }

    /// <summary>
    /// Sections are kept in the order they were read or added, and WriteTo writes them in that
    /// order right after the id line. The setter stores the given list reference as it is.
    /// </summary>
    private System.Collections.Generic.IList<ConfigFile.Item> sections = new System.Collections.Generic.List<ConfigFile.Item>();
    public System.Collections.Generic.IList<ConfigFile.Item> GetSections()
    {
        return this.sections;
    }
    public void SetSections(System.Collections.Generic.IList<ConfigFile.Item> value)
    {
        this.sections = value;
    }

    /// <summary>
    /// A null value means no parent; FormatGuid turns it into a null value for writing, and
    /// ReadMainSection sets it only when the parent key is present.
    /// </summary>
    private System.Nullable<System.Guid> parentId;
    public System.Nullable<System.Guid> GetParentId()
    {
        return this.parentId;
    }
    public void SetParentId(System.Nullable<System.Guid> value)
    {
        this.parentId = value;
    }

    private string title;
    public string Title
    {
        get
        {
            return this.title;
        }
        set
        {
            this.title = value;
        }
    }

    private string description;
    public string Description
    {
        get
        {
            return this.description;
        }
        set
        {
            this.description = value;
        }
    }

    private string owner;
    public string GetOwner()
    {
        return this.owner;
    }
    public void SetOwner(string value)
    {
        this.owner = value;
    }

    private int revision;
    public int GetRevision()
    {
        return this.revision;
    }
    public void SetRevision(int value)
    {
        this.revision = value;
    }

    private string category;
    public string Category
    {
        get
        {
            return this.category;
        }
        set
        {
            this.category = value;
        }
    }

    /// <summary>
    /// CreateDefault sets this same number again explicitly.
    /// </summary>
    private int version = 393222000;
    public int GetVersion()
    {
        return this.version;
    }
    public void SetVersion(int value)
    {
        this.version = value;
    }

    private string sourceName;
    public string GetSourceName()
    {
        return this.sourceName;
    }
    public void SetSourceName(string value)
    {
        this.sourceName = value;
    }

    private string prefix;
    public string GetPrefix()
    {
        return this.prefix;
    }
    public void SetPrefix(string value)
    {
        this.prefix = value;
    }

    private string suffix;
    public string GetSuffix()
    {
        return this.suffix;
    }
    public void SetSuffix(string value)
    {
        this.suffix = value;
    }

    /// <summary>
    /// Entries are written and read as one block under their own header; an empty list means the
    /// block is left out.
    /// </summary>
    private System.Collections.Generic.IList<ConfigFile.ValueEntry> entries = new System.Collections.Generic.List<ConfigFile.ValueEntry>();
    public System.Collections.Generic.IList<ConfigFile.ValueEntry> GetEntries()
    {
        return this.entries;
    }
    public void SetEntries(System.Collections.Generic.IList<ConfigFile.ValueEntry> value)
    {
        this.entries = value;
    }

    /// <summary>
    /// Regions form the last block of the text, and an empty list means no regions header is
    /// written.
    /// </summary>
    private System.Collections.Generic.IList<ConfigFile.Region> regions = new System.Collections.Generic.List<ConfigFile.Region>();
    public System.Collections.Generic.IList<ConfigFile.Region> GetRegions()
    {
        return this.regions;
    }
    public void SetRegions(System.Collections.Generic.IList<ConfigFile.Region> value)
    {
        this.regions = value;
    }

    private static readonly char[] keyValueSeparator = new char[] { '=' };
    /// <summary>
    /// Splits only at the first '=', so "a=b=c" gives key "a" and value "b=c". A line with no '='
    /// gives the whole line as key and a null value. An empty line gives key "", which is how
    /// ReadMainSection and ReadRegions detect the end of their block.
    /// </summary>
    private static void SplitKeyValue(string line, out string key, out string value)
    {
        string[] parts = line.Split(keyValueSeparator, 2, System.StringSplitOptions.None);
        key = parts[0];

        if (parts.Length != 2)
        {
            value = null;
            return;
        }

        // A value that starts with a double quote loses its first and last characters, so Name="x
        // y" gives the value x y without the quotes; unquoted values are kept as they are.
        value = parts[1].StartsWith('"') ? parts[1].Substring(1, parts[1].Length - 2) : parts[1];
    }

    private static readonly char[] pathSeparator = new char[] { '/' };
    /// <summary>
    /// Drops the first two characters and reads the rest as hexadecimal with the invariant culture,
    /// so a two-character prefix followed by 00FF gives 255. int.Parse throws FormatException on a
    /// non-hex digit.
    /// </summary>
    private static int ParseHex(string text)
    {
        return int.Parse(text.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
    }

    private static readonly char[] entrySeparator = new char[] { ';' };
    private static readonly char[] regionSeparator = new char[] { ',' };

    /// <summary>
    /// Reads lines from position until a line with an empty key, and leaves position just past that
    /// line. Each key is compared with StringTable.bvwc strings, and a key that matches none of
    /// them is ignored. Section keys append to the section list in file order, while every other
    /// key overwrites a single value, so a repeated key keeps its last value. Malformed GUID or
    /// integer values throw.
    /// </summary>
    private static void ReadMainSection(ConfigFile config, string[] lines, ref int position)
    {
        while (true)
        {
            string key, value;
            SplitKeyValue(lines[position++], out key, out value);

            if (string.IsNullOrEmpty(key))
                return;

            if (key == StringTable.bvwc(-1061105768))
            {
                config.SetId(new System.Guid(value));
            }
            else if (key == StringTable.bvwc(-1061029688))
            {
                // The value is split at its first '/' into a name and a hex index, so the name
                // ends at the first '/'. For example, Book followed by '/', a two-character prefix
                // and 0A gives name Book and index 10.
                string[] parts = value.Split(pathSeparator, 2, System.StringSplitOptions.None);

                config.GetSections().Add(new ConfigFile.DocumentItem(parts[0], ParseHex(parts[1])));
            }
            else if (key == StringTable.bvwc(-1061029665))
            {
                config.GetSections().Add(new ConfigFile.ProcedureItem(value));
            }
            else if (key == StringTable.bvwc(-1061026083))
            {
                config.GetSections().Add(new ConfigFile.ClassItem(value));
            }
            else if (key == StringTable.bvwc(-1061029640))
            {
                config.GetSections().Add(new ConfigFile.DesignerItem(value));
            }
            else if (key == StringTable.bvwc(-1060936559))
            {
                // Only a present key gives the document a parent; without the key, parentId stays
                // null.
                config.SetParentId(new System.Nullable<System.Guid>(new System.Guid(value)));
            }
            else if (key == StringTable.bvwc(-1061029851))
            {
                config.Title = value;
            }
            else if (key == StringTable.bvwc(-1061029515))
            {
                config.Description = value;
            }
            else if (key == StringTable.bvwc(-1060955568))
            {
                config.SetOwner(value);
            }
            else if (key == StringTable.bvwc(-1061029836))
            {
                config.SetRevision(int.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (key == StringTable.bvwc(-1060766733))
            {
                config.Category = value;
            }
            else if (key == StringTable.bvwc(-1061029888))
            {
                config.SetVersion(int.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (key == StringTable.bvwc(-1061029782))
            {
                config.SetSourceName(value);
            }
            else if (key == StringTable.bvwc(-1061029764))
            {
                config.SetPrefix(value);
            }
            else if (key == StringTable.bvwc(-1061029844))
            {
                config.SetSuffix(value);
            }
        }
    }

    /// <summary>
    /// Each line goes to ValueEntry.ParseLine. The first line it rejects by returning null ends the
    /// block and is consumed. A blank line ends it, and so does any line whose key is not a valid
    /// hex index.
    /// </summary>
    private static void ReadEntries(ConfigFile config, string[] lines, ref int position)
    {
        while (true)
        {
            string key, value;
            SplitKeyValue(lines[position++], out key, out value);

            ConfigFile.ValueEntry entry = ConfigFile.ValueEntry.ParseLine(key, value);

            if (entry == null)
                return;

            config.GetEntries().Add(entry);
        }
    }

    /// <summary>
    /// Stops at the first empty key. Every other line must parse as a region, or Region.ParseLine
    /// throws, so a stray line here does not end the block the way it does for entries.
    /// </summary>
    private static void ReadRegions(ConfigFile config, string[] lines, ref int position)
    {
        while (true)
        {
            string key, value;
            SplitKeyValue(lines[position++], out key, out value);

            if (string.IsNullOrEmpty(key))
                return;

            ConfigFile.Region region = ConfigFile.Region.ParseLine(key, value);
            config.GetRegions().Add(region);
        }
    }

    /// <summary>
    /// A null input gives null. Otherwise the GUID is formatted with the StringTable format string
    /// and upper-cased with the invariant culture, so its hex letters come out as capitals.
    /// </summary>
    private static string FormatGuid(System.Nullable<System.Guid> value)
    {
        if (!value.HasValue)
            return null;

        return value.GetValueOrDefault().ToString(StringTable.bvwc(-1060717528)).ToUpperInvariant();
    }

    /// <summary>
    /// Formats the value with a StringTable format string, drops the first two characters of the
    /// result and puts the StringTable prefix in front; ParseHex and TryParseHex drop two leading
    /// characters when reading.
    /// </summary>
    private static string FormatHex(int value)
    {
        return StringTable.bvwc(-1061029770) + value.ToString(StringTable.bvwc(-1061029809), System.Globalization.CultureInfo.InvariantCulture).Substring(2);
    }

    /// <summary>
    /// Reads the text the same way as ParseHex, but returns false instead of throwing.
    /// ValueEntry.ParseLine depends on that false result to end the entries block without an
    /// exception.
    /// </summary>
    private static bool TryParseHex(string text, out int value)
    {
        return int.TryParse(text.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value);
    }

    /// <summary>
    /// Builds a document with fixed starting values: an id from a StringTable constant, no
    /// sections, no parent, an empty owner, revision 0, the field's initial version number, and one
    /// value entry with index 1 and value 0. Every list is a new instance, so documents from
    /// separate calls share no list.
    /// </summary>
    public static ConfigFile CreateDefault()
    {
        ConfigFile config = new ConfigFile();

        config.SetId(new System.Guid(StringTable.bvwc(-1061029823)));
        config.SetSections(new System.Collections.Generic.List<ConfigFile.Item>());
        config.SetParentId(default(System.Nullable<System.Guid>));
        config.Title = null;
        config.Description = null;
        config.SetOwner(string.Empty);
        config.SetRevision(0);
        config.Category = null;
        config.SetVersion(393222000);
        config.SetSourceName(StringTable.bvwc(-1061029450));
        config.SetPrefix(StringTable.bvwc(-1061029487));
        config.SetSuffix(StringTable.bvwc(-1061029386));

        ConfigFile.ValueEntry entry = new ConfigFile.ValueEntry();
        entry.SetValue(0);
        entry.SetKey(new System.Guid(StringTable.bvwc(-1061029415)));
        entry.SetIndex(1);
        entry.SetLabel(StringTable.bvwc(-1061029618));

        config.SetEntries(new System.Collections.Generic.List<ConfigFile.ValueEntry>() { entry });
        config.SetRegions(new System.Collections.Generic.List<ConfigFile.Region>());

        return config;
    }

    /// <summary>
    /// Copies the scalar fields and gives the copy its own section, entry and region objects
    /// through Item.Clone, ValueEntry.Copy and Region.Copy. Editing an item of the copy therefore
    /// leaves the original unchanged; strings and GUIDs are immutable and are assigned directly.
    /// </summary>
    public ConfigFile Clone()
    {
        ConfigFile copy = new ConfigFile();

        copy.SetId(this.GetId());
        copy.SetSections(this.GetSections().Select(item => item.Clone()).ToList());
        copy.SetParentId(this.GetParentId());
        copy.Title = this.Title;
        copy.Description = this.Description;
        copy.SetOwner(this.GetOwner());
        copy.SetRevision(this.GetRevision());
        copy.Category = this.Category;
        copy.SetVersion(this.GetVersion());
        copy.SetSourceName(this.GetSourceName());
        copy.SetPrefix(this.GetPrefix());
        copy.SetSuffix(this.GetSuffix());
        copy.SetEntries(this.GetEntries().Select(entry => entry.Copy()).ToArray());
        copy.SetRegions(this.GetRegions().Select(region => region.Copy()).ToList());

        return copy;
    }

    /// <summary>
    /// Splits the text on Delimiters.TokenSetE and walks the lines with one ParseState. Its
    /// position is passed by reference, so each reader resumes where the previous one stopped. The
    /// entries header is looked for only right after the main block and any blank lines, and the
    /// regions header only after that. A regions header placed before an entries header therefore
    /// leaves the entries unread, and a block without its header stays an empty list.
    /// </summary>
    public static ConfigFile FromText(string text)
    {
        ConfigFile.ParseState state;

        ConfigFile config = new ConfigFile();

        state.lines = text.Split(Delimiters.TokenSetE, System.StringSplitOptions.None);
        state.position = 0;

        ConfigFile.ReadMainSection(config, state.lines, ref state.position);

        ConfigFile.SkipEmptyLines(ref state);

        int current;

        // The header must equal the whole line exactly; the line is not trimmed and the comparison
        // is case-sensitive.
        if (state.position < state.lines.Length && state.lines[state.position] == StringTable.bvwc(-1061029632))
        {
            current = state.position;
            state.position = current + 1;
            ConfigFile.ReadEntries(config, state.lines, ref state.position);
            ConfigFile.SkipEmptyLines(ref state);
        }

        // This check runs whether or not an entries block was found, so a document may have
        // regions without entries.
        if (state.position < state.lines.Length && state.lines[state.position] == StringTable.bvwc(-1061029525))
        {
            current = state.position;
            state.position = current + 1;
            ConfigFile.ReadRegions(config, state.lines, ref state.position);
            ConfigFile.SkipEmptyLines(ref state);
        }

        return config;
    }

    /// <summary>
    /// Writes the id line, then each section through its own WriteTo, then the remaining keys.
    /// ReadMainSection accepts keys in any order, so this order only fixes the layout. The blank
    /// line written before each block header is the empty-key line that ends the block before it
    /// when the text is read back. The writer is flushed at the end.
    /// </summary>
    public void WriteTo(System.IO.StringWriter writer)
    {
        // The id is wrapped as a nullable only so it can go through FormatGuid; it has a value
        // here.
        StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1061105768), ConfigFile.FormatGuid(new System.Nullable<System.Guid>(this.GetId())), true);

        foreach (ConfigFile.Item item in this.GetSections())
            item.WriteTo(writer);

        StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1060936559), ConfigFile.FormatGuid(this.GetParentId()), false);
        StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1061029851), this.Title, false);
        // Description is written, and ReadMainSection restores it when read back.
        StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1061029515), this.Description, false);
        StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1060955568), this.GetOwner(), true);
        StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1061029836), this.GetRevision(), true);
        StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1060766733), this.Category, true);
        StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1061029888), this.GetVersion(), true);
        StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1061029782), this.GetSourceName(), true);
        StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1061029764), this.GetPrefix(), true);
        StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1061029844), this.GetSuffix(), true);

        // With no entries, neither the blank line nor the header is written, and FromText then
        // leaves the entry list empty.
        if (this.GetEntries().Any())
        {
            writer.WriteLine();
            writer.WriteLine(StringTable.bvwc(-1061029632));

            foreach (ConfigFile.ValueEntry entry in this.GetEntries())
                entry.WriteTo(writer);
        }

        if (this.GetRegions().Any())
        {
            writer.WriteLine();
            writer.WriteLine(StringTable.bvwc(-1061029525));

            foreach (ConfigFile.Region region in this.GetRegions())
                region.WriteTo(writer);
        }

        writer.Flush();
    }

    /// <summary>
    /// Moves past null or empty lines and stops at the end of the array, so callers must check
    /// position against the length before indexing, as FromText does.
    /// </summary>
    private static void SkipEmptyLines(ref ConfigFile.ParseState state)
    {
        while (state.position < state.lines.Length && string.IsNullOrEmpty(state.lines[state.position]))
            state.position++;
    }

    /// <summary>
    /// A mutable struct holding the split lines and the read position. It is passed by ref so that
    /// the position moved by SkipEmptyLines reaches the caller and not a copy.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct ParseState
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int position;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string[] lines;
    }

    /// <summary>
    /// A named rectangle with left, top, width, height and a one-character code that defaults to
    /// 'C'. It is read from one line as name= followed by four comma-separated integers and a code.
    /// </summary>
    internal sealed class Region
    {
        public Region()
        {
        }

        private string name;
        public string GetName()
        {
            return this.name;
        }
        public void SetName(string value)
        {
            this.name = value;
        }

        private int left;
        public int GetLeft()
        {
            return this.left;
        }
        public void SetLeft(int value)
        {
            this.left = value;
        }

        private int top;
        public int GetTop()
        {
            return this.top;
        }
        public void SetTop(int value)
        {
            this.top = value;
        }

        private int width;
        public int GetWidth()
        {
            return this.width;
        }
        public void SetWidth(int value)
        {
            this.width = value;
        }

        private int height;
        public int GetHeight()
        {
            return this.height;
        }
        public void SetHeight(int value)
        {
            this.height = value;
        }

        private char code = 'C';
        public char GetCode()
        {
            return this.code;
        }
        public void SetCode(char value)
        {
            this.code = value;
        }

        /// <summary>
        /// Only the name is set, so the coordinates stay 0 and the code stays 'C'.
        /// </summary>
        public static ConfigFile.Region Named(string name)
        {
            ConfigFile.Region region = new ConfigFile.Region();

            region.SetName(name);

            return region;
        }

        public ConfigFile.Region Copy()
        {
            ConfigFile.Region copy = new ConfigFile.Region();

            copy.SetName(this.GetName());
            copy.SetLeft(this.GetLeft());
            copy.SetTop(this.GetTop());
            copy.SetWidth(this.GetWidth());
            copy.SetHeight(this.GetHeight());
            copy.SetCode(this.GetCode());

            return copy;
        }

        /// <summary>
        /// Splits at most five ways on ',', so everything after the fourth comma is the code part.
        /// That part is trimmed and its first character kept, so "1,2,30,40, Zq" gives left 1, top
        /// 2, width 30, height 40 and code 'Z'. An empty or blank code part falls back to 'C'.
        /// Fewer than five parts, or numbers that are not decimal integers, throw.
        /// </summary>
        public static ConfigFile.Region ParseLine(string name, string text)
        {
            string[] parts = text.Split(regionSeparator, 5, System.StringSplitOptions.None);
            string codeText = parts[4].Trim();

            ConfigFile.Region region = new ConfigFile.Region();

            region.SetName(name);
            region.SetLeft(int.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture));
            region.SetTop(int.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
            region.SetWidth(int.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture));
            region.SetHeight(int.Parse(parts[3], System.Globalization.CultureInfo.InvariantCulture));
            region.SetCode(string.IsNullOrEmpty(codeText) ? 'C' : codeText[0]);

            return region;
        }

        /// <summary>
        /// The name comes first and '=' separates it from the values, which matches the split
        /// SplitKeyValue makes when reading; the values follow separated by a StringTable string.
        /// </summary>
        public void WriteTo(System.IO.StringWriter writer)
        {
            writer.Write(this.GetName());
            writer.Write('=');
            writer.Write(this.GetLeft());
            writer.Write(StringTable.bvwc(-1060706604));
            writer.Write(this.GetTop());
            writer.Write(StringTable.bvwc(-1060706604));
            writer.Write(this.GetWidth());
            writer.Write(StringTable.bvwc(-1060706604));
            writer.Write(this.GetHeight());
            writer.Write(StringTable.bvwc(-1060706604));
            writer.Write(this.GetCode());

            writer.WriteLine();
        }
    }

    /// <summary>
    /// One line of the entries block: a hex index as the key, and a GUID, a label and a hex value
    /// separated by ';' as the value.
    /// </summary>
    internal sealed class ValueEntry
    {
        public ValueEntry()
        {
        }

        private int index;
        public int GetIndex()
        {
            return this.index;
        }
        public void SetIndex(int value)
        {
            this.index = value;
        }

        private System.Guid key;
        public System.Guid GetKey()
        {
            return this.key;
        }
        public void SetKey(System.Guid value)
        {
            this.key = value;
        }

        private string label;
        public string GetLabel()
        {
            return this.label;
        }
        public void SetLabel(string value)
        {
            this.label = value;
        }

        private int value;
        public int GetValue()
        {
            return this.value;
        }
        public void SetValue(int value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns null for an empty key or one whose index does not parse, which is the signal
        /// ReadEntries uses to stop. Otherwise the value is split at most three ways on ';' into
        /// GUID, label and hex value. A missing part, or a malformed GUID or hex value, throws
        /// instead of returning null.
        /// </summary>
        public static ConfigFile.ValueEntry ParseLine(string key, string text)
        {
            if (string.IsNullOrEmpty(key) || !ConfigFile.TryParseHex(key.Substring(2), out int index))
                return null;

            string[] parts = text.Split(entrySeparator, 3, System.StringSplitOptions.None);

            ConfigFile.ValueEntry entry = new ConfigFile.ValueEntry();

            entry.SetIndex(index);
            entry.SetKey(new System.Guid(parts[0]));
            entry.SetLabel(parts[1]);
            entry.SetValue(ConfigFile.ParseHex(parts[2]));

            return entry;
        }

        public ConfigFile.ValueEntry Copy()
        {
            ConfigFile.ValueEntry copy = new ConfigFile.ValueEntry();

            copy.SetIndex(this.GetIndex());
            copy.SetKey(this.GetKey());
            copy.SetLabel(this.GetLabel());
            copy.SetValue(this.GetValue());

            return copy;
        }

        /// <summary>
        /// The index and value go through FormatHex and the key through FormatGuid, the same
        /// helpers the document writer uses.
        /// </summary>
        public void WriteTo(System.IO.StringWriter writer)
        {
            writer.Write(ConfigFile.FormatHex(this.GetIndex()));
            writer.Write('=');
            writer.Write(ConfigFile.FormatGuid(new System.Nullable<System.Guid>(this.GetKey())));
            writer.Write(';');
            writer.Write(this.GetLabel());
            writer.Write(';');
            writer.Write(ConfigFile.FormatHex(this.GetValue()));

            writer.WriteLine();
        }
    }

    /// <summary>
    /// A section of kind Class; it is written under the key that ReadMainSection turns back into a
    /// ClassItem.
    /// </summary>
    internal sealed class ClassItem : ConfigFile.Item
    {
        public ClassItem(string name) : base(name)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override ComponentKind GetKind()
        {
            return ComponentKind.Class;
        }

        public override ConfigFile.Item Clone()
        {
            return new ConfigFile.ClassItem(this.GetName());
        }

        public override void WriteTo(System.IO.StringWriter writer)
        {
            StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1061026083), this.GetName(), false);
        }
    }

    /// <summary>
    /// A section of kind Procedural; it is written under the key that ReadMainSection turns back
    /// into a ProcedureItem.
    /// </summary>
    internal sealed class ProcedureItem : ConfigFile.Item
    {
        public ProcedureItem(string name) : base(name)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override ComponentKind GetKind()
        {
            return ComponentKind.Procedural;
        }

        public override ConfigFile.Item Clone()
        {
            return new ConfigFile.ProcedureItem(this.GetName());
        }

        public override void WriteTo(System.IO.StringWriter writer)
        {
            StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1061029665), this.GetName(), false);
        }
    }

    /// <summary>
    /// Base of the four section kinds. Each one holds a name, reports its ComponentKind, clones
    /// itself and writes its own key line. ReadMainSection picks the subclass from the key, and
    /// Create picks it from a kind.
    /// </summary>
    internal abstract class Item
    {
        public Item(string name)
        {
            this.SetName(name);
        }

        public abstract ComponentKind GetKind();

        private string name;
        public string GetName()
        {
            return this.name;
        }
        public void SetName(string value)
        {
            this.name = value;
        }

        /// <summary>
        /// Maps each of the four kinds to its subclass, with a Document starting at index 0. Any
        /// other kind value throws ArgumentOutOfRangeException.
        /// </summary>
        public static ConfigFile.Item Create(ComponentKind kind, string name)
        {
            ConfigFile.Item item;

            switch (kind)
            {
                case ComponentKind.Procedural:
                    item = new ConfigFile.ProcedureItem(name);
                break;

                case ComponentKind.Document:
                    item = new ConfigFile.DocumentItem(name, 0);
                break;

                case ComponentKind.Class:
                    item = new ConfigFile.ClassItem(name);
                break;

                case ComponentKind.Designer:
                    item = new ConfigFile.DesignerItem(name);
                break;

                default:
                    throw new System.ArgumentOutOfRangeException(nameof(kind));
            }

            return item;
        }

        public abstract ConfigFile.Item Clone();
        
        public abstract void WriteTo(System.IO.StringWriter writer);
    }

    /// <summary>
    /// The only section kind with extra data: an index written after the name as a hex number,
    /// which ReadMainSection reads back with ParseHex.
    /// </summary>
    internal sealed class DocumentItem : ConfigFile.Item
    {
        private int index;

        public DocumentItem(string name, int index) : base(name)
        {
            this.SetIndex(index);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override ComponentKind GetKind()
        {
            return ComponentKind.Document;
        }
        public int GetIndex()
        {
            return this.index;
        }
        public void SetIndex(int value)
        {
            this.index = value;
        }

        public override ConfigFile.Item Clone()
        {
            return new ConfigFile.DocumentItem(this.GetName(), this.GetIndex());
        }
        public override void WriteTo(System.IO.StringWriter writer)
        {
            // The name, a StringTable separator and the FormatHex form of the index are joined
            // into a single value.
            StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1061029688), this.GetName() + StringTable.bvwc(-1060707650) + ConfigFile.FormatHex(this.GetIndex()), false);
        }
    }

    /// <summary>
    /// A section of kind Designer; it is written under the key that ReadMainSection turns back into
    /// a DesignerItem.
    /// </summary>
    internal sealed class DesignerItem : ConfigFile.Item
    {
        public DesignerItem(string name) : base(name)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override ComponentKind GetKind()
        {
            return ComponentKind.Designer;
        }

        public override ConfigFile.Item Clone()
        {
            return new ConfigFile.DesignerItem(this.GetName());
        }

        public override void WriteTo(System.IO.StringWriter writer)
        {
            StringWriterExtensions.WriteAttribute(writer, StringTable.bvwc(-1061029640), this.GetName(), false);
        }
    }
}
