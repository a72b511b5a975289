using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal static partial class FontconfigInterop
{
    /// <summary>Index of the library in use: 0 = libfontconfig.so.1, 1 = fontconfig, 2 = libfontconfig.so.</summary>
    private static int libraryIndex = 0;

    private static readonly NameParseDelegate[] nameParsers = new NameParseDelegate[]
    {
        new NameParseDelegate(FontconfigVersionedLibrary.NameParse),
        new NameParseDelegate(FontconfigDefaultLibrary.NameParse),
        new NameParseDelegate(FontconfigSoLibrary.NameParse),
    };

    private static readonly ConfigSubstituteDelegate[] configSubstitutes = new ConfigSubstituteDelegate[]
    {
        new ConfigSubstituteDelegate(FontconfigVersionedLibrary.ConfigSubstitute),
        new ConfigSubstituteDelegate(FontconfigDefaultLibrary.ConfigSubstitute),
        new ConfigSubstituteDelegate(FontconfigSoLibrary.ConfigSubstitute),
    };

    private static readonly DefaultSubstituteDelegate[] defaultSubstitutes = new DefaultSubstituteDelegate[]
    {
        new DefaultSubstituteDelegate(FontconfigVersionedLibrary.DefaultSubstitute),
        new DefaultSubstituteDelegate(FontconfigDefaultLibrary.DefaultSubstitute),
        new DefaultSubstituteDelegate(FontconfigSoLibrary.DefaultSubstitute),
    };

    private static readonly FontMatchDelegate[] fontMatchers = new FontMatchDelegate[]
    {
        new FontMatchDelegate(FontconfigVersionedLibrary.FontMatch),
        new FontMatchDelegate(FontconfigDefaultLibrary.FontMatch),
        new FontMatchDelegate(FontconfigSoLibrary.FontMatch),
    };

    private static readonly PatternGetStringDelegate[] patternStringGetters = new PatternGetStringDelegate[]
    {
        new PatternGetStringDelegate(FontconfigVersionedLibrary.PatternGetString),
        new PatternGetStringDelegate(FontconfigDefaultLibrary.PatternGetString),
        new PatternGetStringDelegate(FontconfigSoLibrary.PatternGetString),
    };

    private static readonly PatternDestroyDelegate[] patternDestroyers = new PatternDestroyDelegate[]
    {
        new PatternDestroyDelegate(FontconfigVersionedLibrary.PatternDestroy),
        new PatternDestroyDelegate(FontconfigDefaultLibrary.PatternDestroy),
        new PatternDestroyDelegate(FontconfigSoLibrary.PatternDestroy),
    };

    private static NameParseDelegate GetNameParse() => nameParsers[libraryIndex];
    private static ConfigSubstituteDelegate GetConfigSubstitute() => configSubstitutes[libraryIndex];
    private static DefaultSubstituteDelegate GetDefaultSubstitute() => defaultSubstitutes[libraryIndex];
    private static FontMatchDelegate GetFontMatch() => fontMatchers[libraryIndex];
    private static PatternGetStringDelegate GetPatternGetString() => patternStringGetters[libraryIndex];
    private static PatternDestroyDelegate GetPatternDestroy() => patternDestroyers[libraryIndex];

    /// <summary>
    /// Tries each fontconfig library name in turn, starting from the one that last worked. A
    /// DllNotFoundException moves libraryIndex forward for the rest of the process, so a missing
    /// name is never probed again. Once all three names have failed, every later call returns false
    /// at once.
    /// </summary>
    public static bool TryParsePattern(string pattern,out string[] values)
    {
        values=Array.Empty<string>();
        while(libraryIndex< nameParsers.Length)
            {
                try
                {
                    // Only DllNotFoundException moves on to the next library. A missing entry
                    // point or any other exception reaches the caller.
                    return TryMatch(pattern,out values);
                }catch(DllNotFoundException)
                {
                    libraryIndex++;
                    continue;
                }
            }
        return false;
    }

    /// <summary>
    /// Parses the name, applies configuration and default substitution, matches a font, and then
    /// reads every string stored under the resource key. Returns false on a null pattern, a failed
    /// substitution, a null match or a non-zero match result, and also when no non-blank string is
    /// found.
    /// </summary>
    private static bool TryMatch(string name,out string[] values)
    {
        values=Array.Empty<string>();
        IntPtr pattern= IntPtr.Zero;
        IntPtr matches= IntPtr.Zero;
        try
        {
            pattern= GetNameParse()(ToNullTerminatedUtf8(name));
            if(pattern== IntPtr.Zero) return false;
            // FcConfigSubstitute returns zero on failure, so the lookup ends there instead of
            // matching an unsubstituted pattern.
            if(GetConfigSubstitute()(IntPtr.Zero, pattern, 0)== 0) return false;
            GetDefaultSubstitute()(pattern);
            matches= GetFontMatch()(IntPtr.Zero, pattern,out int result);
            // A non-null match alone is not enough: the out result must also be zero.
            if(matches== IntPtr.Zero|| result!= 0) return false;
            values= GetStrings(matches, StringResources.GetString(1104279253));
            return values.Length!= 0;
        }finally
        {DestroyPatterns(new IntPtr[] { matches, pattern });}
    }

    /// <summary>
    /// Reads values 0, 1, 2, … under the key until the native call returns non-zero. Blank and
    /// whitespace-only values are skipped, so the array can be shorter than the number of values
    /// read.
    /// </summary>
    private static string[] GetStrings(IntPtr pattern, string key)
    {List<string> list=new List<string>(); int index=0;
        while(true)
        {
            if(GetPatternGetString()(pattern,key, index,out IntPtr value)!= 0) break;
            string text= PtrToUtf8String(value); if(!string.IsNullOrWhiteSpace(text)) list.Add(text);
            index++;
        }
        return list.ToArray();
    }

    /// <summary>
    /// The array is one byte longer than the UTF-8 text and that last byte is never written. It
    /// stays zero and ends the native C string. For example, "abc" gives 4 bytes with bytes[3] = 0.
    /// </summary>
    private static byte[] ToNullTerminatedUtf8(string text)
    {byte[] bytes=new byte[System.Text.Encoding.UTF8.GetByteCount(text)+ 1]; System.Text.Encoding.UTF8.GetBytes(text, 0, text.Length, bytes, 0); return bytes;}

    /// <summary>
    /// Returns null for a null pointer and an empty string when the first byte is already zero.
    /// Otherwise it copies the bytes up to, but not including, the terminating zero and decodes
    /// them as UTF-8.
    /// </summary>
    private static string PtrToUtf8String(IntPtr pointer)
    {
        if(pointer== IntPtr.Zero) return null;
        int length=0; while(Marshal.ReadByte(pointer,length)!= 0) length++;
        if(length== 0) return string.Empty;
        byte[] bytes=new byte[length]; Marshal.Copy(pointer, bytes, 0, length);
        return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
    }

    /// <summary>fontconfig, resolved by the runtime's default library probing.</summary>
    private static class FontconfigDefaultLibrary
    {
        [DllImport("fontconfig", EntryPoint = "FcNameParse", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NameParse(byte[] name);

        [DllImport("fontconfig", EntryPoint = "FcConfigSubstitute", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConfigSubstitute(IntPtr config,IntPtr pattern,int kind);

        [DllImport("fontconfig", EntryPoint = "FcDefaultSubstitute", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DefaultSubstitute(IntPtr pattern);

        [DllImport("fontconfig", EntryPoint = "FcFontMatch", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FontMatch(IntPtr config,IntPtr pattern,out int result);

        [DllImport("fontconfig", EntryPoint = "FcPatternGetString", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PatternGetString(IntPtr pattern,[MarshalAs(UnmanagedType.LPStr)]string key,int index,out IntPtr value);

        [DllImport("fontconfig", EntryPoint = "FcPatternDestroy", CallingConvention = CallingConvention.Cdecl)]
        public static extern void PatternDestroy(IntPtr pattern);
    }
    
    private delegate IntPtr NameParseDelegate(byte[] name);

    /// <summary>libfontconfig.so (unversioned library name).</summary>
    private static class FontconfigSoLibrary
    {
        [DllImport("libfontconfig.so", EntryPoint = "FcNameParse", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NameParse(byte[] name);

        [DllImport("libfontconfig.so", EntryPoint = "FcConfigSubstitute", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConfigSubstitute(IntPtr config,IntPtr pattern,int kind);

        [DllImport("libfontconfig.so", EntryPoint = "FcDefaultSubstitute", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DefaultSubstitute(IntPtr pattern);

        [DllImport("libfontconfig.so", EntryPoint = "FcFontMatch", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FontMatch(IntPtr config,IntPtr pattern,out int result);

        [DllImport("libfontconfig.so", EntryPoint = "FcPatternGetString", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PatternGetString(IntPtr pattern,[MarshalAs(UnmanagedType.LPStr)]string key,int index,out IntPtr value);

        [DllImport("libfontconfig.so", EntryPoint = "FcPatternDestroy", CallingConvention = CallingConvention.Cdecl)]
        public static extern void PatternDestroy(IntPtr pattern);
    }
    
    private delegate int ConfigSubstituteDelegate(IntPtr config, IntPtr pattern, int kind);

    /// <summary>libfontconfig.so.1 (versioned library name).</summary>
    private static class FontconfigVersionedLibrary
    {
        [DllImport("libfontconfig.so.1", EntryPoint = "FcNameParse", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr NameParse(byte[] name);

        [DllImport("libfontconfig.so.1", EntryPoint = "FcConfigSubstitute", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConfigSubstitute(IntPtr config,IntPtr pattern,int kind);

        [DllImport("libfontconfig.so.1", EntryPoint = "FcDefaultSubstitute", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DefaultSubstitute(IntPtr pattern);

        [DllImport("libfontconfig.so.1", EntryPoint = "FcFontMatch", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FontMatch(IntPtr config,IntPtr pattern,out int result);

        [DllImport("libfontconfig.so.1", EntryPoint = "FcPatternGetString", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PatternGetString(IntPtr pattern,[MarshalAs(UnmanagedType.LPStr)]string key,int index,out IntPtr value);

        [DllImport("libfontconfig.so.1", EntryPoint = "FcPatternDestroy", CallingConvention = CallingConvention.Cdecl)]
        public static extern void PatternDestroy(IntPtr pattern);
    }
    
    private delegate void DefaultSubstituteDelegate(IntPtr pattern);
    
    private delegate void PatternDestroyDelegate(IntPtr pattern);
    
    private delegate int PatternGetStringDelegate(IntPtr pattern, string key, int index, out IntPtr value);
    
    private delegate IntPtr FontMatchDelegate(IntPtr config, IntPtr pattern, out int result);
}

internal sealed class EntryTableReader
{
    private readonly RecordEntry[] entries;

    /// <summary>
    /// The count is read as a ushort, so the table has at most 65535 entries. Each entry is read
    /// from the current reader position, and every entry receives the same table offset as its
    /// base.
    /// </summary>
    public EntryTableReader(BigEndianReader reader, long offset)
    {
        reader.anfo(offset, SeekOrigin.Begin);
        ushort count= reader.anfz();
        entries= new RecordEntry[count];
        for(int index= 0;index< count;index++)
                                GetEntries()[index]= new RecordEntry(reader, offset);
    }

    public RecordEntry[] GetEntries() => entries;
}

internal sealed class OptionMap : Dictionary<string,string>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private OptionMap parent;

    public OptionMap() {}

    public OptionMap(OptionMap parent)=> this.parent= parent;

    /// <summary>
    /// Gets the parent map with default options, or null if this is the root options.
    /// </summary>
    public OptionMap GetParent() => parent;

    /// <summary>
    /// Parses the command line for options and stores each extracted option
    /// under its name (without the leading character) in this map.  Options
    /// have the form:
    /// <ul>
    /// <li> "-optionname optionvalue" to set the option to the following
    /// words up to the next option, joined by spaces.
    /// <li> "-optionname" to set the option to the true value.
    /// <li> "+optionname" to set the option to the false value.
    /// </ul>
    /// <p> A word starting with '-' or '+' followed by a digit is taken as a value.
    /// Empty words are skipped.
    /// </summary>
    /// <param name="args">The command line arguments</param>
    public void ParseCommandLine(string[] args)
    {
        int index=- 1;
        do
            {
                index++;
                if(index>= args.Length) return;
            }while(args[index].Length<= 0);
        char first= args[index][0];
        if(first!= '-'&& first!= '+')
                                throw new ConfigException2(StringResources.GetString(1104384487)+args[index]);
        // A leading "-5" is a value, and a value cannot come before the first option.
        if(args[index].Length>=2&&char.IsDigit(args[index][1]))
                                                    throw new ConfigException2(StringResources.GetString(1104384307)+args[index]);
        StringBuilder value= new StringBuilder();
        while(index< args.Length)
        {
            if(args[index].Length<=1) throw new ConfigException2(StringResources.GetString(1104384343)+args[index]+StringResources.GetString(1104384324));
            first= args[index][0];
            string option= args[index++]; value.Length= 0;
            while(index< args.Length&& args[index].Length== 0) index++;
            // The last option on the line has no following word, so it takes the boolean value
            // that matches its sign.
            if(index>=args.Length)
                            value.Append(first== '-'?StringResources.GetString(1104311524):StringResources.GetString(1104313360));
            else
            {
                char next= args[index][0];
                // A following word that starts with a sign and then a non-digit is the next
                // option, so this option becomes a flag. "-3" and "+3" are left as values.
                if(next== '-'|| next== '+')
                {
                    if(args[index].Length<=1)
                                        throw new ConfigException2(StringResources.GetString(1104384370)+args[index]+StringResources.GetString(1104391831));
                    if(!char.IsDigit(args[index][1]))
                                                value.Append(first== '-'?StringResources.GetString(1104311524):StringResources.GetString(1104313360));
                }
                // value is still empty only when the next word is a real value. A "+" option may
                // not take one and throws instead.
                if(value.Length== 0)
                {
                    if(first== '+') throw new ConfigException2(StringResources.GetString(1104391809)+option+StringResources.GetString(1104391870));
                    value.Append(args[index++]);
                    while(index< args.Length)
                    {
                        if(args[index].Length== 0)
                        {
                            index++; continue;
                        }
                        first= args[index][0];
                        if(first== '-'|| first== '+')
                        {
                            if(args[index].Length<=1)
                                                throw new ConfigException2(StringResources.GetString(1104384370)+args[index]+StringResources.GetString(1104391831));
                            if(!char.IsDigit(args[index][1]))
                                                        break;
                        }
                        value.Append(' '); value.Append(args[index++]);
                    }
                }
            }
            // Stores the key without its sign character. A repeated option overwrites the earlier
            // value.
            this[option.Substring(1)]=value.ToString();
        }
    }

    /// <summary>
    /// Finds the value in the map to which the specified keyword is
    /// mapped, searching the parent map if necessary.
    /// </summary>
    /// <param name="key">The key in the map</param>
    /// <returns>The value of the option for the specified key, null
    /// if the option is not found</returns>
    public string GetValue(string key)
    {
        string value;
        if(!TryGetValue(key,out value)&& parent!= null&& !parent.TryGetValue(key,out value))
                                                                            return null;
        return value;
    }

    /// <summary>
    /// Provides a positive test on an option value.
    /// </summary>
    /// <param name="key">The option key</param>
    /// <returns>Returns the boolean value of the specified option.  Returns
    /// true if the value is the true value, false if the value is the
    /// false value, and throws an exception otherwise.</returns>
    /// <exception cref="ArgumentException"> if the key does not exist</exception>
    /// <exception cref="ConfigException2"> if the value is not true/false</exception>
    public bool GetBool(string key)
    {
        string value= GetValue(key);
        if(value== null)
                        throw new ArgumentException(StringResources.GetString(1104391850)+key);
        // Uses an exact, case-sensitive match against the true and false strings. Any other
        // spelling throws.
        if(value.Equals(StringResources.GetString(1104311524))) return true;
        if(value.Equals(StringResources.GetString(1104313360))) return false;
        throw new ConfigException2(StringResources.GetString(1104308360)+key+StringResources.GetString(1104391880)+value);
    }

    /// <summary>
    /// Provides an integer version of the option value.
    /// </summary>
    /// <param name="key">The option key</param>
    /// <returns>The integer value of the specified option.</returns>
    /// <exception cref="ArgumentException"> if the key is not found</exception>
    /// <exception cref="FormatException"> if the value is not an integer</exception>
    public int GetInt(string key)
    {
        string value= GetValue(key);
        if (value==null) throw new ArgumentException(StringResources.GetString(1104391850)+key);
        try
        {
            // Parses with the current culture. An OverflowException is not caught here and reaches
            // the caller unwrapped.
            return int.Parse(value);
        }catch(FormatException exception)
        {
            throw new FormatException(StringResources.GetString(1104308360)+key+StringResources.GetString(1104391907)+exception.Message);
        }
    }

    /// <summary>
    /// Provides a float version of the option value.
    /// </summary>
    /// <param name="key">The option key</param>
    /// <returns>The float value of the specified option.</returns>
    /// <exception cref="ArgumentException"> if the key is not found</exception>
    /// <exception cref="FormatException"> if the value is not a float</exception>
    public float GetFloat(string key)
    {
        String value= GetValue(key);
        if (value==null) throw new ArgumentException(StringResources.GetString(1104391850)+key);
        try
        {
            // Parses with the current culture, so the decimal separator depends on the machine's
            // settings.
            return (float)float.Parse(value);
        }catch(FormatException exception)
        {
            throw new FormatException(StringResources.GetString(1104308360)+key+StringResources.GetString(1104391706)+exception.Message);
        }
    }

    /// <summary>
    /// Checks for unexpected options in this map.  For any key starting
    /// with the specified prefix that is not matched in the supplied
    /// string array, this throws an exception.
    /// </summary>
    /// <param name="prefix">The prefix of the keywords to match</param>
    /// <param name="possibleMatches">The possible option names</param>
    /// <exception cref="ArgumentException"> if the error was found</exception>
    public void CheckOptions(char prefix,string[] possibleMatches)
    {
        IEnumerator keys= Keys.GetEnumerator();
        while(keys.MoveNext())
        {
            string key= (string) keys.Current;
            if(key.Length> 0&& key[0]== prefix)
            {
                int i;
                bool found= false;
                if(possibleMatches!= null)
                            for(i= possibleMatches.Length- 1;i>=0;i--)
                            if(key.Equals(possibleMatches[i]))
                            {
                                found= true;
                                break;
                            }
                if(!found)
                        throw new ArgumentException(StringResources.GetString(1104391738)+key+StringResources.GetString(1104391723));
            }
        }
    }

    /// <summary>
    /// Checks for unexpected options in this map.  For any key whose first
    /// character is not in the specified prefix array and which is not
    /// matched in the supplied string array, this throws an exception.
    /// </summary>
    /// <param name="prefixes">The list of prefix characters</param>
    /// <param name="possibleMatches">The possible option names</param>
    /// <exception cref="ArgumentException"> if the error was found</exception>
    public void CheckOptions(char[] prefixes,string[] possibleMatches)
    {
        string key;
        int i;
        IEnumerator keys= Keys.GetEnumerator();
        bool found;
        string prefixText= new string(prefixes);
        while(keys.MoveNext())
        {
            key= (string) keys.Current;
            if(key.Length> 0&& prefixText.IndexOf(key[0])== - 1)
            {
                found= false;
                if(possibleMatches!= null)
                            for(i= possibleMatches.Length- 1;i>=0;i--)
                            if(key.Equals(possibleMatches[i]))
                            {
                                found= true;
                                break;
                            }
                if(!found)
                        throw new ArgumentException(StringResources.GetString(1104391738)+key+StringResources.GetString(1104391723));
            }
        }
    }

    /// <summary>
    /// Returns the first element (the name) of each option entry.
    /// </summary>
    public static string[] FirstElements(string[][] options)
    {
        if(options== null) return null;
        string[] names=new string[options.Length];
        for(int i= options.Length- 1;i>=0;i--)
                                        names[i]= options[i][0];
        return names;
    }
}

internal sealed class StarShape : ArgumentSet
{
    public StarShape(Argument center,int points,float radiusA,float radiusB,float rotation):base((ITransformable)CreatePoints((Vector2)center, radiusA, radiusB, points, rotation)) {}

    public StarShape(Argument center,int points,float radiusA,float radiusB):this(center,points,radiusA,radiusB,0.0f) {}

    public StarShape(float x,float y,int points,float radiusA,float radiusB,float rotation):this(new Argument(x, y), points, radiusA, radiusB, rotation) {}

    public StarShape(float x,float y,int points,float radiusA,float radiusB):this(new Argument(x, y), points, radiusA, radiusB) {}

    /// <summary>
    ///     Creates the vertices of a star with the given number of points.
    ///     The vertices alternate between the two radii around the center,
    ///     starting with <paramref name="radiusB"/> at the angle <paramref name="rotation"/>.
    /// </summary>
    /// <param name="center">Center of the star.</param>
    /// <param name="radiusA">Radius of every second vertex.</param>
    /// <param name="radiusB">Radius of the first vertex and every second one after it.</param>
    /// <param name="points">Number of points of the star.</param>
    /// <param name="rotation">Angle of the first vertex, in radians.</param>
    private static PointSequence CreatePoints(Vector2 center,float radiusA,float radiusB,int points,float rotation)
    {
        Guard.hnv(points,2, StringResources.GetString(1104334968)); Guard.hnv(radiusA, 0.0f, StringResources.GetString(1104334959));
        Guard.hnv(radiusB, 0.0f, StringResources.GetString(1104335262));
        Vector2 offset,offsetA= new Vector2(0.0f, radiusA),offsetB= new Vector2(0.0f, radiusB);
        int index,count= points* 2; float step= (float) (2* Math.PI/ count),angle= rotation;
        // Starts on offsetA so that the first toggle in the loop picks offsetB. The outline
        // therefore begins with radiusB, as documented.
        Argument[] vertices= new Argument[count]; offset= offsetA;
        for(index= 0;index< count;index++)
        {
            // The toggle compares vectors by value. If radiusA equals radiusB it always picks
            // offsetB, which gives the same radius anyway.
            if(offset== offsetA) offset= offsetB; else offset= offsetA;
            Vector2 rotated= Vector2.Transform(offset,Matrix3x2.CreateRotation(angle));
            vertices[index]=(Argument) (rotated+ center);angle+= step;
        }
        return new PointSequence(vertices);
    }
}

/// <summary>
/// Reads and writes a stream through one fixed-size window. Positions are absolute int offsets, so
/// streams beyond int.MaxValue bytes are not addressable. Only bytes in the current window that
/// have been changed are written back, and only through Flush.
/// </summary>
internal abstract class BufferedStreamAccessor : ByteReader, IPositionable, IFlushable, IBufferOwner
{
    private string name;
    private Stream stream;
    private bool ownsStream;
    protected internal byte[] buffer;
    protected internal bool bufferDirty;
    protected internal int bufferStart;
    protected internal int bufferPos;
    protected internal int bufferCount;
    protected internal bool atEnd;
    protected internal int pendingCount;
    public abstract int ReadInt32();

    public abstract void SetPosition(long position);

    public abstract void WriteInt32(int value);

    public abstract float ReadSingle();

    public abstract short ReadInt16();

    public abstract double ReadDouble();

    public abstract int ReadEncodedInt32();

    public abstract long ReadInt64();

    public abstract long ReadOffset();

    public abstract void WriteDouble(double value);

    public abstract void WriteSingle(float value);

    public abstract void WriteCount(int value);
    private bool readOnly= true;

    protected internal BufferedStreamAccessor(Stream stream,bool readOnly,int bufferSize)      
                                                 {
                                                     name= string.Empty;
                                                     this.stream= stream; this.readOnly= readOnly; buffer= new byte[bufferSize]; FillBuffer(0);
                                                 }

    /// <summary>
    /// Creates a new accessor using a byte buffer of size 512.
    /// </summary>
    /// <param name="stream">The stream to read from and write to.</param>
    /// <param name="readOnly">Whether writing is refused.</param>
    protected internal BufferedStreamAccessor(Stream stream, bool readOnly):this(stream,readOnly,512) { }

    /// <summary>
    /// The two writable mode strings clear readOnly and are both normalised to the first one before
    /// the stream is opened. An IOException is thrown in that mode when the two file checks on the
    /// handle fail.
    /// </summary>
    protected internal BufferedStreamAccessor(FileHandle file,string mode,int bufferSize)         
    {
        name= file.__ne67b5aee7429579bfe2e86cf();
        if(mode.Equals(StringResources.GetString(1104380615))
            || mode.Equals(StringResources.GetString(1104380753)))
                                                            {
                                                                readOnly= false;
                                                                if(mode.Equals(StringResources.GetString(1104380615))&&file.__n93e621bc2d94e48ae08e48eb()&& !file.__neb1c716f8a01ab9a3013e442())
                                                                                                                                                                        throw new IOException(StringResources.GetString(1104380763));
                                                                mode= StringResources.GetString(1104380615);
                                                            }
        stream= FileSystemHelper.te.jsh(file, mode);
        ownsStream= true;
        buffer= new byte[bufferSize];
        FillBuffer(0);
    }

protected internal BufferedStreamAccessor(FileHandle file, string mode):this(file,mode,512) {}

    protected internal BufferedStreamAccessor(string path, string mode, int bufferSize):this(FileStreamFactory.amgl(path),mode,bufferSize) {}

    protected internal BufferedStreamAccessor(string path, string mode):this(path, mode, 512) {}

    /// <summary>
    /// Returns the current position relative to the beginning of the stream.
    /// </summary>
    /// <returns>The position.</returns>
    [SpecialName]
    public virtual int Position() => bufferStart+ bufferPos;

    [SpecialName]
    public virtual int BufferOffset() => pendingCount;

    /// <summary>
    /// Writes any pending changes and refills the buffer with stream data
    /// starting at the given position.
    /// </summary>
    /// <param name="position">The stream position to start from.</param>
    protected internal void FillBuffer(int position)
    {
        if(bufferDirty) Flush();
        if(readOnly&&position>= stream.Length) throw new System.IO.EndOfStreamException();
        bufferStart= position; stream.Seek(bufferStart, SeekOrigin.Begin);
        bufferCount= stream.Read(buffer, 0, buffer.Length); bufferPos= 0;
        // A short read marks the window as the last one, so reads stop at bufferCount instead of
        // refilling again.
        if(bufferCount<buffer.Length)
                            {atEnd= true; if(bufferCount== - 1) bufferCount++;}
        else atEnd= false;
    }

    /// <summary>
    /// Writes any pending changes, closes a stream this accessor opened, then
    /// clears the reference to the buffer so that it can be garbage collected.
    /// </summary>
    public virtual void Close()
    {
        Flush();
        if(ownsStream) stream.Close();
        buffer= null;
    }

    /// <summary>
    /// Counts buffered bytes that have not yet reached the stream. For example, a 100-byte stream
    /// with a window at 96 that holds 10 bytes reports 106.
    /// </summary>
    public virtual int GetLength()
    {
        int length= (int)stream.Length;
        if(bufferStart+ bufferCount<= length) return length;
        return bufferStart+ bufferCount;
    }

    /// <summary>
    /// Moves to the position in the stream.
    /// <para>
    /// If the position is within the current buffer, only the buffer
    /// pointer is set.  Otherwise the buffer is refilled starting at the
    /// position.
    /// </para>
    /// </summary>
    /// <param name="position">The new position.</param>
    public virtual void MoveTo(int position)
    {
        // The test is against the window's capacity, not its filled count. A writable accessor can
        // therefore move into the unfilled part and write there. Reading there still goes through
        // a refill.
        if(position>= bufferStart&& position< bufferStart+ buffer.Length)
        {
            // Landing exactly at bufferStart + bufferCount, the end of the data, is allowed. Only
            // positions past it throw.
            if(readOnly&& atEnd&&position> bufferStart+ bufferCount)
                                            throw new System.IO.EndOfStreamException();
            bufferPos= position- bufferStart;
        }
        else FillBuffer(position);
    }

    public byte ReadByte() => ReadBufferedByte();

    public byte ReadNextByte() => ReadBufferedByte();

    /// <summary>
    /// Reads an unsigned byte from the stream at the current position.
    /// The next read operation will take place on the incremented position.
    /// </summary>
    /// <returns>Unsigned byte read from the stream.</returns>
    /// <exception cref="EndOfStreamException"> if the position has reached the end of the stream.</exception>
    public byte ReadBufferedByte()
    {
        if(bufferPos< bufferCount)
                    return buffer[bufferPos++];

        // Moves bufferPos one past the data, so every later read throws too and Position reports
        // one beyond the end.
        if(atEnd)
                {bufferPos= bufferCount+ 1; throw new System.IO.EndOfStreamException(); }
        // Refills from the absolute position just past the window and retries. The retry reads
        // from the new window or throws if it is empty.
        FillBuffer(bufferStart+ bufferPos);
        return ReadBufferedByte();
    }

    /// <summary>
    /// Copies as much as each window holds and refills when it runs out. On end of stream, the
    /// bytes copied so far stay in destination and the position is left past the end.
    /// </summary>
    public void ReadBytes(byte[] destination,int offset,int count)
    {
        int chunk;
        while(count> 0)
        {
            if(bufferPos< bufferCount)
                        {
                            chunk= bufferCount- bufferPos;
                            if(chunk> count) chunk= count;
                            Array.Copy(buffer, bufferPos, destination, offset, chunk);
                            bufferPos+= chunk; offset+= chunk; count-= chunk;
                        }
            else if(atEnd)
                        {
                            bufferPos= bufferCount+ 1;
                            throw new System.IO.EndOfStreamException();
                        }
            else FillBuffer(bufferStart+ bufferPos);
        }
}

    /// <summary>
    /// Stores a byte into the buffer.
    /// </summary>
    /// <param name="value">An unsigned byte, passed as an integer.</param>
    /// <exception cref="IOException">if this accessor does not support
    /// writing.</exception>
    public void Put(int value)
    {
        if(bufferPos< buffer.Length)
        {
            if(readOnly)
                    throw new System.IO.IOException(StringResources.GetString(1104380774));
            // Writing at or beyond the filled count grows bufferCount, which extends the data that
            // Flush will write.
            buffer[bufferPos]= (byte) value; if(bufferPos>= bufferCount) bufferCount= bufferPos+ 1;
            bufferPos++; bufferDirty= true;
        }
        else
        {
            // The window is full, so it is moved to the next position. FillBuffer writes the dirty
            // window first.
            FillBuffer(bufferStart+ bufferPos); Put(value);
        }
    }

    public void Put(byte value)
    {
        if(bufferPos< buffer.Length)
        {
            if(readOnly)
                    throw new System.IO.IOException(StringResources.GetString(1104380774));
            buffer[bufferPos]= value; if(bufferPos>= bufferCount) bufferCount= bufferPos+ 1;
            bufferPos++; bufferDirty= true;
        }
        else
        {
            FillBuffer(bufferStart+ bufferPos); Put(value);
        }
    }

    /// <summary>
    /// Puts the specified array of bytes into the buffer, moving the
    /// position further along as needed.
    /// </summary>
    /// <param name="source">The bytes to store</param>
    /// <param name="offset">The offset to start writing</param>
    /// <param name="count">The number of bytes to store</param>
    /// <exception cref="IOException"> if this accessor does not support writing.</exception>
    public void Put(byte[] source,int offset,int count)
    {
        // Only the upper bound is checked before writing. The bytes go in one at a time, so a
        // read-only failure stops the loop before any byte is stored.
        int i,end= offset+ count;
        if(end> source.Length)
                    throw new IndexOutOfRangeException(StringResources.GetString(1104380062)+ source.Length.ToString());
        for(i= offset;i< end;i++)
                            Put(source[i]);
    }

    /// <summary>
    /// Puts the specified byte into the buffer.
    /// </summary>
    /// <param name="value">The byte to store</param>
    /// <exception cref="IOException"> if this accessor does not support writing.</exception>
    public void WriteValue(int value)=> Put(value);

    /// <summary>
    /// Writes all pending changes to the underlying stream.
    /// </summary>
    public void Flush()
    {
        if(bufferDirty)
                {
                    stream.Seek(bufferStart, SeekOrigin.Begin);
                    stream.Write(buffer, 0, bufferCount);
                    bufferDirty= false;
                }
    }

    /// <summary>
    /// Skip over a number of bytes in the stream.
    /// </summary>
    /// <param name="count"> the number of bytes to skip.
    /// </param>
    /// <returns> the number skipped
    /// </returns>
    /// <exception cref="EndOfStreamException"> if eof reached.
    /// </exception>
    /// <exception cref="ArgumentException"> if count is negative.
    /// </exception>
    public virtual int Skip(int count)
    {
        if(count< 0)
                throw new ArgumentException(StringResources.GetString(1104380084));
        // A skip that stays inside the buffered data only moves the pointer. A longer skip goes
        // through MoveTo, which can refill or throw EndOfStreamException. The full count is
        // returned either way.
        if(count<= bufferCount- bufferPos)
        {
            bufferPos+= count;
            return count;
        }
        MoveTo(bufferStart+ bufferPos+ count);
        return count;
}

    public override string ToString()
    {
        return StringResources.GetString(1104380120)+name+StringResources.GetString(1104380155)
            +(readOnly?StringResources.GetString(1104379933):StringResources.GetString(1104380130))+StringResources.GetString(1104334907);
    }
}

internal sealed class QuadNode : CurveNode
{
    private QuadNode parent;

    private QuadNode firstChild;

    private QuadNode secondChild;

    private QuadNode thirdChild;

    private QuadNode fourthChild;

    public PropertyBagBase firstVertex;

    public PropertyBagBase secondVertex;

    public int depth;

    public QuadNode() {}

    public QuadNode(int a,int b,int c,int d,int e,BoundsBase[] first,BoundsBase[] second):base(a, b, c, d, e, first, second) {}

    /// <summary>Returns this node's parent.</summary>
    [SpecialName]
    public override CurveNode GetParent() => parent;

    /// <summary>Returns this node's first child.</summary>
    [SpecialName]
    public override CurveNode GetFirstChild() => firstChild;

    /// <summary>Returns this node's second child.</summary>
    [SpecialName]
    public override CurveNode GetSecondChild() => secondChild;

    /// <summary>Returns this node's third child.</summary>
    [SpecialName]
    public override CurveNode GetThirdChild() => thirdChild;

    /// <summary>Returns this node's fourth child.</summary>
    [SpecialName]
    public override CurveNode GetFourthChild() => fourthChild;

    /// <summary>Returns this node's first vertex.</summary>
    [SpecialName]
    public override BoundsBase GetFirstVertex() => firstVertex;

    /// <summary>Returns this node's second vertex.</summary>
    [SpecialName]
    public override BoundsBase GetSecondVertex() => secondVertex;

    /// <summary>
    /// Splits this node into four new children, each with this node as its parent, and returns the
    /// first child. It may run only once per node, because a second call throws ArgumentException.
    /// Both bounds must be PropertyBagBase, or the casts throw.
    /// </summary>
    protected internal override CurveNode __nd200ddec438c1d70952f1612(BoundsBase first,BoundsBase second)
    {
        if(abne)
                throw new ArgumentException();
        abne= true;
        firstVertex= (PropertyBagBase) first; secondVertex= (PropertyBagBase) second;
        firstChild= new QuadNode(); thirdChild= new QuadNode(); secondChild= new QuadNode(); fourthChild= new QuadNode();
        firstChild.parent= this; secondChild.parent= this; thirdChild.parent= this; fourthChild.parent= this;
        __n84d6c60d1667f01051a2646d();
        return firstChild;
    }
}
