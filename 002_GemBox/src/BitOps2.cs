/// <summary>
/// Answers per-code-point property queries from twelve lookup tries, each built once on first use
/// from the data its factory method returns. Every Lookup method forces its trie's Lazy and asks
/// CodePointTrie.Lookup for the stored uint. It then either returns that uint as is or casts it to
/// the result type, such as the grapheme break, line break, script, Unicode category or text
/// orientation enums. The tries share no state, so using one never builds another.
/// </summary>
internal static class BitOps2 {
    /// <summary>
    /// The Lazy constructor taking only a factory uses thread-safe execution-and-publication mode.
    /// Concurrent first callers therefore share one trie and the factory runs once. If the factory
    /// throws, that exception is cached and rethrown on every later Value access.
    /// </summary>
    private static readonly System.Lazy<CodePointTrie> firstTrie = new System.Lazy<CodePointTrie>(new System.Func<CodePointTrie>(() => {
        return CreateFirst();
    } ));
    private static readonly System.Lazy<CodePointTrie> secondTrie = new System.Lazy<CodePointTrie>(new System.Func<CodePointTrie>(() => {
        return CreateSecond();
    } ));
    private static readonly System.Lazy<CodePointTrie> thirdTrie = new System.Lazy<CodePointTrie>(new System.Func<CodePointTrie>(() => {
        return CreateThird();
    } ));
    private static readonly System.Lazy<CodePointTrie> fourthTrie = new System.Lazy<CodePointTrie>(new System.Func<CodePointTrie>(() => {
        return CreateFourth();
    } ));
    private static readonly System.Lazy<CodePointTrie> fifthTrie = new System.Lazy<CodePointTrie>(new System.Func<CodePointTrie>(() => {
        return CreateFifth();
    } ));
    private static readonly System.Lazy<CodePointTrie> categoryTrie = new System.Lazy<CodePointTrie>(new System.Func<CodePointTrie>(() => {
        return CreateCategory();
    } ));
    private static readonly System.Lazy<CodePointTrie> sixthTrie = new System.Lazy<CodePointTrie>(new System.Func<CodePointTrie>(() => {
        return CreateSixth();
    } ));
    private static readonly System.Lazy<CodePointTrie> seventhTrie = new System.Lazy<CodePointTrie>(new System.Func<CodePointTrie>(() => {
        return CreateSeventh();
    } ));
    private static readonly System.Lazy<CodePointTrie> eighthTrie = new System.Lazy<CodePointTrie>(new System.Func<CodePointTrie>(() => {
        return CreateEighth();
    } ));
    private static readonly System.Lazy<CodePointTrie> ninthTrie = new System.Lazy<CodePointTrie>(new System.Func<CodePointTrie>(() => {
        return CreateNinth();
    } ));
    private static readonly System.Lazy<CodePointTrie> tenthTrie = new System.Lazy<CodePointTrie>(new System.Func<CodePointTrie>(() => {
        return CreateTenth();
    } ));
    private static readonly System.Lazy<CodePointTrie> eleventhTrie = new System.Lazy<CodePointTrie>(new System.Func<CodePointTrie>(() => {
        return CreateEleventh();
    } ));
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static uint LookupFirst(uint codePoint) {
        return firstTrie.Value.Lookup(codePoint);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static uint LookupSecond(uint codePoint) {
        return secondTrie.Value.Lookup(codePoint);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static GraphemeBreakProperty2 LookupThird(uint codePoint) {
        return (GraphemeBreakProperty2)thirdTrie.Value.Lookup(codePoint);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static LineBreakClass LookupFourth(uint codePoint) {
        return (LineBreakClass)fourthTrie.Value.Lookup(codePoint);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static Script2 LookupFifth(uint codePoint) {
        return (Script2)fifthTrie.Value.Lookup(codePoint);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static uint LookupSixth(uint codePoint) {
        return sixthTrie.Value.Lookup(codePoint);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static System.Globalization.UnicodeCategory LookupCategory(uint codePoint) {
        return (System.Globalization.UnicodeCategory)categoryTrie.Value.Lookup(codePoint);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static dvn LookupSeventh(uint codePoint) {
        return (dvn)seventhTrie.Value.Lookup(codePoint);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bbv LookupEighth(uint codePoint) {
        return (bbv)eighthTrie.Value.Lookup(codePoint);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static TextOrientation LookupNinth(uint codePoint) {
        return (TextOrientation)ninthTrie.Value.Lookup(codePoint);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static int LookupTenth(uint codePoint) {
        return (int)tenthTrie.Value.Lookup(codePoint);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static int LookupEleventh(uint codePoint) {
        return (int)eleventhTrie.Value.Lookup(codePoint);
    }
    /// <summary>
    /// Each factory runs only inside its Lazy and wraps the data returned by the matching static
    /// method, here aei.qgk(), in a new CodePointTrie.
    /// </summary>
    private static CodePointTrie CreateFirst() {
        return new CodePointTrie(aei.qgk());
    }
    private static CodePointTrie CreateSecond() {
        return new CodePointTrie(eon.arkt());
    }
    private static CodePointTrie CreateThird() {
        return new CodePointTrie(eac.aodu());
    }
    private static CodePointTrie CreateFourth() {
        return new CodePointTrie(efm.aphm());
    }
    private static CodePointTrie CreateFifth() {
        return new CodePointTrie(evb.audb());
    }
    private static CodePointTrie CreateCategory() {
        return new CodePointTrie(eoo.arku());
    }
    private static CodePointTrie CreateSixth() {
        return new CodePointTrie(buy.aaxo());
    }
    private static CodePointTrie CreateSeventh() {
        return new CodePointTrie(faa.avrq());
    }
    private static CodePointTrie CreateEighth() {
        return new CodePointTrie(aog.srk());
    }
    private static CodePointTrie CreateNinth() {
        return new CodePointTrie(fhj.axlv());
    }
    private static CodePointTrie CreateTenth() {
        return new CodePointTrie(cdq.acsn());
    }
    private static CodePointTrie CreateEleventh() {
        return new CodePointTrie(cxs.ahxw());
    }
}
