/*
 * Reads and writes a dictionary stored under a fixed key in a source object's native dictionary. A
 * stream value is unwrapped to its own dictionary. One Create overload wraps an ObjectBase in
 * DelegatingSource, which only supplies the source and leaves the logic here. The other wraps an
 * existing dictionary in FixedProfileSource, which is read-only. Writing creates the native
 * dictionary on demand, except when the value written is null.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract class ColorSourceProvider : NodeFactory
{

    /// <summary>
    /// Entry name under which the profile is stored. Its allowed kinds also decide IsStream.
    /// </summary>
    private readonly VersionedName key;

    protected abstract ObjectBase GetSource();

    protected ColorSourceProvider(VersionedName key)
    {
        this.key = key;
    }

    public static NodeFactory Create(ObjectBase source, VersionedName key)
    {
        return new ColorSourceProvider.DelegatingSource(source, key);
    }

    public static NodeFactory Create(PdfDictionary profile)
    {
        return new ColorSourceProvider.FixedProfileSource(profile);
    }

    protected virtual PdfDictionary ReadProfile()
    {
        return GetSource().GetNativeObject();
    }

    /// <summary>
    /// Falls back to creating a dictionary through PdfObjectHelper when the source has none, so the
    /// setter has somewhere to store the value.
    /// </summary>
    protected virtual PdfDictionary ResolveProfile()
    {
        PdfDictionary profile = ReadProfile();
        if (profile == null)
        {
            profile = PdfObjectHelper.CreateDictionary(GetSource());
        }
        return profile;
    }

    protected virtual DataNode2 ToHandle(PdfDictionary profile)
    {
        return profile?.ToNode();
    }

    [SpecialName]
    public PdfDictionary Profile()
    {
        // A missing native dictionary or a missing entry gives null. A stream is unwrapped to its
        // dictionary, and any other value is cast directly.
        PdfValue value = ReadProfile()?.GetValue(key);
        if (value == null || value.GetObjectKind() != ValueKind.Stream)
        {
            return (PdfDictionary)value;
        }
        return ((PdfStream)value).GetDictionary();
    }

    [SpecialName]
    public void Profile(PdfDictionary value)
    {
        // Clearing a value when no native dictionary exists returns early, so a null assignment
        // does not create a dictionary just to leave it empty.
        if (value == null && ReadProfile() == null)
        {
            return;
        }
        ResolveProfile().SetValue(key, ToHandle(value));
    }

    [SpecialName]
    public bool IsStream()
    {
        if (ValueTypeNames.HasFlag(key.GetAllowedKinds(), ValueKind.Stream))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Wraps a dictionary given up front. The setter throws NotSupportedException, and IsStream
    /// asks the dictionary itself instead of checking a key's allowed kinds.
    /// </summary>
    private sealed class FixedProfileSource : NodeFactory
    {

        private readonly PdfDictionary profile;

        public FixedProfileSource(PdfDictionary profile)
        {
            this.profile = profile;
        }

        [SpecialName]
        public PdfDictionary GetValue()
        {
            return profile;
        }

        [SpecialName]
        public void SetValue(PdfDictionary value)
        {
            throw new NotSupportedException();
        }

        [SpecialName]
        public bool IsStream()
        {
            return profile.IsStream();
        }
    }

    private sealed class DelegatingSource : ColorSourceProvider
    {

        private readonly ObjectBase source;

        public DelegatingSource(ObjectBase source, VersionedName key)
            : base(key)
        {
            this.source = source;
        }

        [SpecialName]
        protected override ObjectBase GetSource()
        {
            return source;
        }
    }

}
