/*
 * Turns uint codes into other codes, enum values or ints by passing each one to the agbn method of
 * one of twelve CodeResolver instances, each built from its own catalog. Resolvers are wrapped in
 * Lazy, so a catalog is read only when a method needing it is first called. Lazy's default mode is
 * thread-safe, so concurrent first calls still build a single resolver. An exception thrown by a
 * factory is cached and rethrown on every later access of that resolver.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

static class ServiceLocator
{
    /// <summary>
    /// Each resolver is built by its factory at most once, on first Value access, and is then
    /// shared by every later call.
    /// </summary>
    static readonly Lazy<CodeResolver> primaryResolver = new Lazy<CodeResolver>(() => CreatePrimaryResolver());
    static readonly Lazy<CodeResolver> secondaryResolver = new Lazy<CodeResolver>(() => CreateSecondaryResolver());
    static readonly Lazy<CodeResolver> tertiaryResolver = new Lazy<CodeResolver>(() => CreateTertiaryResolver());
    static readonly Lazy<CodeResolver> quaternaryResolver = new Lazy<CodeResolver>(() => CreateQuaternaryResolver());
    static readonly Lazy<CodeResolver> quinaryResolver = new Lazy<CodeResolver>(() => CreateQuinaryResolver());
    static readonly Lazy<CodeResolver> senaryResolver = new Lazy<CodeResolver>(() => CreateSenaryResolver());
    static readonly Lazy<CodeResolver> septenaryResolver = new Lazy<CodeResolver>(() => CreateSeptenaryResolver());
    static readonly Lazy<CodeResolver> octonaryResolver = new Lazy<CodeResolver>(() => CreateOctonaryResolver());
    static readonly Lazy<CodeResolver> nonaryResolver = new Lazy<CodeResolver>(() => CreateNonaryResolver());
    static readonly Lazy<CodeResolver> denaryResolver = new Lazy<CodeResolver>(() => CreateDenaryResolver());
    static readonly Lazy<CodeResolver> undenaryResolver = new Lazy<CodeResolver>(() => CreateUndenaryResolver());
    static readonly Lazy<CodeResolver> duodenaryResolver = new Lazy<CodeResolver>(() => CreateDuodenaryResolver());
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static uint ToDjjCode(uint code)
    {
        // Returns agbn's result unconverted. The other methods differ only in which resolver they
        // use and the cast they apply.
        return primaryResolver.Value.agbn(code);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static uint ToBgzCode(uint code)
    {
        return secondaryResolver.Value.agbn(code);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Alignment ToBdhKind(uint code)
    {
        // The enum cast keeps any number, whether or not Alignment defines it.
        return (Alignment) tertiaryResolver.Value.agbn(code);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static LineBreakCode ToAqtKind(uint code)
    {
        return (LineBreakCode) quaternaryResolver.Value.agbn(code);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ScriptCode ToDavKind(uint code)
    {
        return (ScriptCode) quinaryResolver.Value.agbn(code);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static uint ToDhhCode(uint code)
    {
        // Uses the septenary resolver, while ToUnicodeCategory below uses the senary one, so
        // resolver order doesn't follow method order.
        return septenaryResolver.Value.agbn(code);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static UnicodeCategory ToUnicodeCategory(uint code)
    {
        return (UnicodeCategory) senaryResolver.Value.agbn(code);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ElementKind ToCosKind(uint code)
    {
        return (ElementKind) octonaryResolver.Value.agbn(code);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static DisplayMode ToAyjKind(uint code)
    {
        return (DisplayMode) nonaryResolver.Value.agbn(code);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ImageOrientation ToDcxKind(uint code)
    {
        return (ImageOrientation) denaryResolver.Value.agbn(code);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int ToDfjValue(uint code)
    {
        // In an unchecked context this cast wraps, so a resolved 4294967295 comes back as -1;
        // ToEllValue behaves the same way.
        return (int) undenaryResolver.Value.agbn(code);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int ToEllValue(uint code)
    {
        return (int) duodenaryResolver.Value.agbn(code);
    }

    static CodeResolver CreatePrimaryResolver()
    {
        // Runs inside the Lazy factory, so the catalog call happens during the first ToDjjCode
        // call rather than when the type loads.
        return new CodeResolver(PrimaryCatalog.afzl());
    }

    static CodeResolver CreateSecondaryResolver()
    {
        return new CodeResolver(SecondaryCatalog.sfh());
    }

    static CodeResolver CreateTertiaryResolver()
    {
        return new CodeResolver(TertiaryCatalog.accy());
    }

    static CodeResolver CreateQuaternaryResolver()
    {
        return new CodeResolver(QuaternaryCatalog.anwv());
    }

    static CodeResolver CreateQuinaryResolver()
    {
        return new CodeResolver(QuinaryCatalog.pdl());
    }

    static CodeResolver CreateSenaryResolver()
    {
        return new CodeResolver(SenaryCatalog.acxc());
    }

    static CodeResolver CreateSeptenaryResolver()
    {
        return new CodeResolver(SeptenaryCatalog.afpq());
    }

    static CodeResolver CreateOctonaryResolver()
    {
        return new CodeResolver(OctonaryCatalog.ajtu());
    }

    static CodeResolver CreateNonaryResolver()
    {
        return new CodeResolver(NonaryCatalog.alod());
    }

    static CodeResolver CreateDenaryResolver()
    {
        return new CodeResolver(DenaryCatalog.agtm());
    }

    static CodeResolver CreateUndenaryResolver()
    {
        return new CodeResolver(UndenaryCatalog.aewu());
    }

    static CodeResolver CreateDuodenaryResolver()
    {
        return new CodeResolver(DuodenaryCatalog.amvk());
    }
}
