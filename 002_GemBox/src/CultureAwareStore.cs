/*
 * Registers font contexts loaded from paths or streams and answers name lookups over them under a
 * chosen culture, defaulting to the invariant culture. Every Resolve and ResolveAll overload goes
 * through a private Core method that builds a context, hands it to the explicit ItemCollection2
 * registration, and returns dxt values built from each context's localized full name. The contexts
 * set is the shared state: registration and ItemSource name queries lock it, while the
 * distinct-name, try and throw lookups read it directly. knownNames is filled by the constructor
 * and AddNames and is read only when ResolveOrThrow finds no match.
 */
using global::System.Globalization;
using global::System.Linq;

internal sealed class CultureAwareStore : ctq, hbc, ItemCollection2, ItemSource
{
    /// <summary>
    /// Starts with an empty known-names list, which AddNames can extend later.
    /// </summary>
    public CultureAwareStore() : this(global::System.Array.Empty<string>()) {
    }

    /// <summary>
    /// Names reported by CollectionMessageException when ResolveOrThrowCore finds no match; no
    /// lookup consults them.
    /// </summary>
    private readonly global::System.Collections.Generic.HashSet<string> knownNames = new global::System.Collections.Generic.HashSet<string>();
    /// <summary>
    /// Registered contexts; because this is a HashSet, registering a context equal to one already
    /// stored leaves a single entry.
    /// </summary>
    private readonly global::System.Collections.Generic.HashSet<ShapingContext> contexts = new global::System.Collections.Generic.HashSet<ShapingContext>();

    /// <summary>
    /// Copies the names into the set, so later changes to the caller's collection are not seen and
    /// duplicate names collapse.
    /// </summary>
    internal CultureAwareStore(global::System.Collections.Generic.IReadOnlyCollection<string> names) {
        Guard2.RequireNotNull(names, ResourceStrings.ResolveString(1898439806));
        foreach (string name in names) {
            knownNames.Add(name);
        }
    }

    /// <summary>
    /// Same as ResolveDistinct with the invariant culture.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public global::System.Collections.Generic.IEnumerable<dxt> __nf9629c355a0234faca959a84() {
        return ResolveDistinctCore(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Overloads without a culture pass CultureInfo.InvariantCulture, and those without an out
    /// parameter discard the descriptor or descriptors.
    /// </summary>
    public dxt Resolve(string path) {
        FontDescriptor descriptor;
        return Resolve(path, out descriptor);
    }

    public dxt Resolve(string path, out FontDescriptor descriptor) {
        return ResolveCore(path, CultureInfo.InvariantCulture, out descriptor);
    }

    public dxt Resolve(global::System.IO.Stream stream) {
        FontDescriptor descriptor;
        return Resolve(stream, out descriptor);
    }

    public dxt Resolve(global::System.IO.Stream stream, out FontDescriptor descriptor) {
        return ResolveCore(stream, CultureInfo.InvariantCulture, out descriptor);
    }

    public global::System.Collections.Generic.IEnumerable<dxt> ResolveAll(string path) {
        global::System.Collections.Generic.IEnumerable<FontDescriptor> descriptors;
        return ResolveAll(path, out descriptors);
    }

    public global::System.Collections.Generic.IEnumerable<dxt> ResolveAll(string path, out global::System.Collections.Generic.IEnumerable<FontDescriptor> descriptors) {
        return ResolveAllCore(path, CultureInfo.InvariantCulture, out descriptors);
    }

    public global::System.Collections.Generic.IEnumerable<dxt> ResolveAll(global::System.IO.Stream stream) {
        global::System.Collections.Generic.IEnumerable<FontDescriptor> descriptors;
        return ResolveAll(stream, out descriptors);
    }

    public global::System.Collections.Generic.IEnumerable<dxt> ResolveAll(global::System.IO.Stream stream, out global::System.Collections.Generic.IEnumerable<FontDescriptor> descriptors) {
        return ResolveAllCore(stream, CultureInfo.InvariantCulture, out descriptors);
    }

    public dxt ResolveOrThrow(string name) {
        return ResolveOrThrowCore(name, CultureInfo.InvariantCulture);
    }

    public bool TryResolve(string name, out dxt result) {
        return TryResolveCore(name, CultureInfo.InvariantCulture, out result);
    }

    /// <summary>
    /// Culture-taking overloads pass the culture on unchanged; it picks which localized full name
    /// each returned dxt carries.
    /// </summary>
    public dxt Resolve(string path, CultureInfo culture) {
        FontDescriptor descriptor;
        return ResolveCore(path, culture, out descriptor);
    }

    public dxt Resolve(string path, CultureInfo culture, out FontDescriptor descriptor) {
        return ResolveCore(path, culture, out descriptor);
    }

    public dxt Resolve(global::System.IO.Stream stream, CultureInfo culture) {
        FontDescriptor descriptor;
        return ResolveCore(stream, culture, out descriptor);
    }

    public dxt Resolve(global::System.IO.Stream stream, CultureInfo culture, out FontDescriptor descriptor) {
        return ResolveCore(stream, culture, out descriptor);
    }

    public global::System.Collections.Generic.IEnumerable<dxt> ResolveAll(string path, CultureInfo culture) {
        global::System.Collections.Generic.IEnumerable<FontDescriptor> descriptors;
        return ResolveAll(path, culture, out descriptors);
    }

    public global::System.Collections.Generic.IEnumerable<dxt> ResolveAll(string path, CultureInfo culture, out global::System.Collections.Generic.IEnumerable<FontDescriptor> descriptors) {
        return ResolveAllCore(path, culture, out descriptors);
    }

    public global::System.Collections.Generic.IEnumerable<dxt> ResolveAll(global::System.IO.Stream stream, CultureInfo culture) {
        global::System.Collections.Generic.IEnumerable<FontDescriptor> descriptors;
        return ResolveAll(stream, culture, out descriptors);
    }

    public global::System.Collections.Generic.IEnumerable<dxt> ResolveAll(global::System.IO.Stream stream, CultureInfo culture, out global::System.Collections.Generic.IEnumerable<FontDescriptor> descriptors) {
        return ResolveAllCore(stream, culture, out descriptors);
    }

    public global::System.Collections.Generic.IEnumerable<dxt> ResolveDistinct(CultureInfo culture) {
        return ResolveDistinctCore(culture);
    }

    public dxt ResolveOrThrow(string name, CultureInfo culture) {
        return ResolveOrThrowCore(name, culture);
    }

    public bool TryResolve(string name, CultureInfo culture, out dxt result) {
        return TryResolveCore(name, culture, out result);
    }

    /// <summary>
    /// Registers the context first and only then builds the dxt from its localized full name, so a
    /// rejected context throws before any dxt exists.
    /// </summary>
    dxt ItemCollection2.__necbfcdc34ba1e609018c12a0(ShapingContext context, CultureInfo culture) {
        ((ItemCollection2)this).__necbfcdc34ba1e609018c12a0(context);
        return new dxt(context.GetSource().GetLocalizedFullName(culture), this, culture);
    }

    /// <summary>
    /// Rejects a context whose GetSource() is null with ArgumentException before touching the set,
    /// so every stored context has a source for the name and style lookups below.
    /// </summary>
    void ItemCollection2.__necbfcdc34ba1e609018c12a0(ShapingContext context) {
        Guard2.RequireNotNull(context, ResourceStrings.ResolveString(1898439782));
        if (context.GetSource() == null) {
            throw new global::System.ArgumentException(ResourceStrings.ResolveString(1898439828), ResourceStrings.ResolveString(1898439855));
        }

        // Adding is locked, as is the lookup of contexts by name; other reads of the set are not.
        lock (contexts) {
            contexts.Add(context);
        }
    }

    /// <summary>
    /// Takes the first name match whose source style equals style; when none does, match is null
    /// and the result is false. The order is that of the snapshot array, which follows HashSet
    /// enumeration order.
    /// </summary>
    bool ItemSource.__n2096324b3d632cd4d05c65c5(string name, CultureInfo culture, FontStyle3 style, [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out ShapingContext match) {
        match = ((ItemSource)this).__nc1604e04daeb579a0f0862f7(name, culture).FirstOrDefault(context => context.GetSource().GetStyle() == style);
        return match != null;
    }

    global::System.Collections.Generic.IEnumerable<ShapingContext> ItemSource.__nc1604e04daeb579a0f0862f7(string name, CultureInfo culture) {
        CultureInfo targetCulture = culture;
        string targetName = name;
        Guard2.RequireNotNull(targetName, ResourceStrings.ResolveString(1898439842));
        // The culture picks both the comparer and which localized name is compared, so one name
        // can match under one culture and not under another.
        global::System.StringComparer comparer = CultureComparers.GetComparer(targetCulture);
        // ToArray runs inside the lock; a deferred Where would be enumerated only after the lock
        // is released.
        lock (contexts) {
            return contexts.Where((context) => comparer.Equals(context.GetSource().GetLocalizedFullName(targetCulture), targetName)).ToArray();
        }
    }

    /// <summary>
    /// Yields one style per matching context, so repeated styles are kept.
    /// </summary>
    global::System.Collections.Generic.IEnumerable<FontStyle3> ItemSource.__n2ee8569641d07e2514b40def(string name, CultureInfo culture) {
        return ((ItemSource)this).__nc1604e04daeb579a0f0862f7(name, culture).Select(context => context.GetSource().GetStyle()).ToArray();
    }

    /// <summary>
    /// Hands out the live set's enumerator rather than a snapshot.
    /// </summary>
    global::System.Collections.Generic.IEnumerator<ShapingContext> ItemSource.__ne17bee8c0f5024c8397d75d7() {
        return contexts.GetEnumerator();
    }

    /// <summary>
    /// Extends the names used in the error report; duplicates are ignored and nothing is removed.
    /// </summary>
    internal void AddNames(global::System.Collections.Generic.IEnumerable<string> names) {
        foreach (string name in names) {
            knownNames.Add(name);
        }
    }

    /// <summary>
    /// Builds a FontFace from path, returns its source as descriptor and registers the face.
    /// </summary>
    private dxt ResolveCore(string path, CultureInfo culture, out FontDescriptor descriptor) {
        FontFace face = new FontFace(path);
        descriptor = face.GetSource();
        return ((ItemCollection2)this).__necbfcdc34ba1e609018c12a0(face, culture);
    }

    /// <summary>
    /// Same as the path form, except that the context is built by aet.qla from the stream.
    /// </summary>
    private dxt ResolveCore(global::System.IO.Stream stream, CultureInfo culture, out FontDescriptor descriptor) {
        aet context = aet.qla(stream);
        descriptor = context.GetSource();
        return ((ItemCollection2)this).__necbfcdc34ba1e609018c12a0(context, culture);
    }

    /// <summary>
    /// Loads every face in the collection at path and registers each one in load order.
    /// </summary>
    private global::System.Collections.Generic.IEnumerable<dxt> ResolveAllCore(string path, CultureInfo culture, out global::System.Collections.Generic.IEnumerable<FontDescriptor> descriptors) {
        FontFace[] faces = FontFace.LoadCollection(path);
        FontDescriptor[] loaded = new FontDescriptor[faces.Length];
        // results is a set, so a dxt equal to one already added is kept once, whereas loaded keeps
        // exactly one descriptor per face in load order.
        global::System.Collections.Generic.HashSet<dxt> results = new global::System.Collections.Generic.HashSet<dxt>();
        for (int index = 0; index < faces.Length; index++) {
            loaded[index] = faces[index].GetSource();
            dxt result = ((ItemCollection2)this).__necbfcdc34ba1e609018c12a0(faces[index], culture);
            results.Add(result);
        }

        descriptors = loaded;
        return results;
    }

    private global::System.Collections.Generic.IEnumerable<dxt> ResolveAllCore(global::System.IO.Stream stream, CultureInfo culture, out global::System.Collections.Generic.IEnumerable<FontDescriptor> descriptors) {
        // Entry offsets in the header are relative to where the collection starts, so the start
        // position is saved before the header is read.
        long start = stream.Position;
        VersionedTableHeader header = VersionedTableHeader.ReadHeader(new ByteReader(stream, true));
        // The entry count is cast to int only to size the list.
        global::System.Collections.Generic.List<FontDescriptor> loaded = new global::System.Collections.Generic.List<FontDescriptor>((int)header.GetEntryCount());
        global::System.Collections.Generic.HashSet<dxt> results = new global::System.Collections.Generic.HashSet<dxt>();
        for (int index = 0; index < (long)header.GetEntryCount(); index++) {
            // Seeks to each entry before building its context; for example, start 100 and offset
            // 12 give position 112. Setting Position needs a seekable stream.
            stream.Position = start + header.GetEntries()[index];
            aet context = aet.qla(stream);
            results.Add(((ItemCollection2)this).__necbfcdc34ba1e609018c12a0(context, culture));
            FontDescriptor descriptor = context.GetSource();
            loaded.Add(descriptor);
        }

        descriptors = loaded;
        return results;
    }

    /// <summary>
    /// Lists each localized name once under default ordinal string equality, which can keep two
    /// names that the culture comparer in TryResolveCore would treat as equal.
    /// </summary>
    private global::System.Collections.Generic.IEnumerable<dxt> ResolveDistinctCore(CultureInfo culture) {
        return contexts.Select(context => context.GetSource().GetLocalizedFullName(culture)).Distinct().Select(name => new dxt(name, this, culture)).ToArray();
    }

    /// <summary>
    /// Returns the first stored localized name equal to name under the culture's comparer; the dxt
    /// carries that stored spelling, which can differ from name.
    /// </summary>
    private bool TryResolveCore(string name, CultureInfo culture, out dxt result) {
        Guard2.RequireNotNull(name, ResourceStrings.ResolveString(1898439842));
        global::System.StringComparer comparer = CultureComparers.GetComparer(culture);
        string found = contexts.Select((context) => context.GetSource().GetLocalizedFullName(culture)).FirstOrDefault((candidate) => comparer.Equals(name, candidate));
        if (found != null) {
            result = new dxt(found, this, culture);
            return true;
        }

        result = default;
        return false;
    }

    private dxt ResolveOrThrowCore(string name, CultureInfo culture) {
        dxt result;
        if (TryResolveCore(name, culture, out result)) {
            return result;
        }

        // Reports the missing name together with every known name.
        throw new CollectionMessageException(name, knownNames);
    }
}
