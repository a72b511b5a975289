/*
 * Base for a font selection that combines a cache-key source, a default face index, a collection
 * of face sources and an optional attached name table. The font family for the default index is
 * built lazily and cached, while other indices get a new family on every call. EnsureEditable
 * refuses changes when the source's aodm() is true; otherwise it drops the cached family and
 * clears the face caches. Equality, hashing and text form all go through CacheHelper. The
 * IFormatState members expose the source by reference and present this object as its own paint.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Media;

internal abstract class FontSelectionBase : IFormatState, IEquatable<IFormatState>, IEquatable<FontSelectionBase>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int FaceIndex;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int DefaultIndex;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CacheKey source;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ChildCollection faces;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FontFaceCollection nameTable;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FontFamily fontFamily;
    public abstract bool IsFallback();
    public abstract ReadOnlyDictionaryWrapper GetTypeface();
    public abstract double GetTracking();
    public abstract void SetTracking(double value);
    public abstract double GetLeading();
    public abstract void SetLeading(double value);
    protected FontSelectionBase(CacheKey source, int defaultIndex, IList<FaceSource> faceSources)
    {
        this.source = source;
        DefaultIndex = defaultIndex;
        faces = new ChildCollection(this, faceSources);
    }
    public ChildCollection GetFaces()
    {
        return faces;
    }
    internal FontFaceCollection GetNameTable()
    {
        return nameTable;
    }
    private void SetNameTable(FontFaceCollection value)
    {
        nameTable = value;
    }
    internal void AttachNameTable(FontFaceCollection value)
    {
        SetNameTable(value);
    }
    public CacheKey GetSource()
    {
        return source;
    }
    internal virtual bool IsDefaultFamily()
    {
        return false;
    }
    public virtual ChildObjectCollection GetChildObjects()
    {
        return ChildObjectCollection.amho;
    }
    internal void EnsureEditable()
    {
        if (GetSource().aodm())
        {
            // Editing is refused here, before ResetFontFamily can discard cached data.
            throw new NotSupportedException(ResourceStrings.ResolveString(1898192675));
        }
        ResetFontFamily();
    }
    public bool Equals(FontSelectionBase other)
    {
        return CacheHelper.ayyf(this, other);
    }
    public sealed override bool Equals(object obj)
    {
        FontSelectionBase other = obj as FontSelectionBase;
        if (other == null)
        {
            return false;
        }
        return CacheHelper.ayyf(this, other);
    }
    public sealed override int GetHashCode()
    {
        return CacheHelper.ayyg(this);
    }
    public sealed override string ToString()
    {
        return CacheHelper.ayyh(this);
    }
    bool IEquatable<IFormatState>.Equals(IFormatState other)
    {
        return CacheHelper.ayyf(this, other);
    }
    /// <summary>
    /// Returns a reference to the source field itself, so callers can replace it in place.
    /// </summary>
    ref CacheKey IFormatState.GetFlagsRef()
    {
        return ref source;
    }
    FontSelectionBase IFormatState.GetPaint()
    {
        return this;
    }
    /// <summary>
    /// Paint and lock state are fixed for this type: both setters throw InvalidOperationException.
    /// </summary>
    void IFormatState.SetPaint(FontSelectionBase value)
    {
        throw new InvalidOperationException();
    }
    bool IFormatState.IsLocked()
    {
        return false;
    }
    void IFormatState.SetLocked(bool value)
    {
        throw new InvalidOperationException();
    }
    bool IFormatState.IsHidden()
    {
        return true;
    }
    internal FontFamily GetFontFamily()
    {
        if (fontFamily == null)
        {
            fontFamily = CreateFontFamily(GetFaceSource(DefaultIndex));
        }
        return fontFamily;
    }
    private void ResetFontFamily()
    {
        // Clearing only happens when a family had been built, so face caches are left alone until
        // the first GetFontFamily call.
        if (fontFamily != null)
        {
            fontFamily = null;
            GetFaces().ClearCaches();
        }
    }
    internal FontFamily GetFontFamily(int index)
    {
        if (index == DefaultIndex)
        {
            return GetFontFamily();
        }
        // Non-default indices are not cached; each call builds a new family.
        return CreateFontFamily(GetFaceSource(index));
    }
    internal CacheKey GetFaceSource(int index)
    {
        // Only a source whose aodm() is true resolves names; otherwise every index gets
        // CacheKey.aocz. Index 0 with more than one name entry gives aocz for a fallback selection
        // and aiq.RootUri otherwise. Index 1 uses a null name, and other indices take the entry at
        // that index from the attached name table, so AttachNameTable must run first. Example:
        // index 0 with a single entry takes aent[0].
        if (source.aodm())
        {
            if (index == 0 && GetNameTable().aent.Length > 1)
            {
                if (IsFallback())
                {
                    return CacheKey.aocz;
                }
                return CacheKey.aodh(aiq.RootUri, source.aodf());
            }
            return CacheKey.aodh(index == 1 ? null : GetNameTable().aent[index], source.aodf());
        }
        return CacheKey.aocz;
    }
    protected virtual FontFamily CreateFontFamily(CacheKey key)
    {
        return FontFamilyFactory.CreateFontFamily(key.aode(), key.aodf());
    }
}
