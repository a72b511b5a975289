/*
 * Describes a font family reference as a base URI plus a name that may list several families
 * separated by commas. The children array also tags the entry's state: null for a list not yet
 * split, leafMarker for one resolved family, and parsedMarker for one entry cut from a list.
 * NextFamily scans the list, and CreateParsed and NormalizeName turn one segment into an entry.
 * Equality and hashing split lists into children when they need them.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal struct FamilyEntry : IEquatable<FamilyEntry> {
    /// <summary>
    /// Empty arrays, told apart only by reference; their contents are never read.
    /// </summary>
    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly FamilyEntry[] parsedMarker = new FamilyEntry[0];
    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly FamilyEntry[] leafMarker = new FamilyEntry[0];
    /// <summary>
    /// Empty, a leaf with an empty name and no URI, is what ResolveRelative returns when it cannot
    /// resolve a reference. Unknown has the null name that HasNoName checks for.
    /// </summary>
    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FamilyEntry Empty = new FamilyEntry(null, string.Empty, leafMarker);
    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly FamilyEntry Unknown = new FamilyEntry(null, null, parsedMarker);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Uri baseUri;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;
    /// <summary>
    /// -1 while a list is unsplit and not yet counted; otherwise the children length, which is 0
    /// for either marker.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int familyCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FamilyEntry[] children;
    private FamilyEntry(Uri uri, string familyName, FamilyEntry[] childEntries) {
        baseUri = uri;
        name = familyName;
        familyCount = ((childEntries != null) ? childEntries.Length : (-1));
        children = childEntries;
    }
    public readonly Uri GetBaseUri() {
        return baseUri;
    }
    public readonly string GetName() {
        return name;
    }
    public static FamilyEntry Create(Uri uri, string familyName) {
        if (uri != null && !uri.IsAbsoluteUri) {
            throw new ArgumentException(StringLookup.ogo(-1326086664), StringLookup.ogo(-1326302830));
        }
        ArgumentChecker.biaq(familyName, StringLookup.ogo(-1326302823));
        return new FamilyEntry(uri, familyName, null);
    }
    internal static FamilyEntry CreateFromParts(Uri uri, string familyName, string filePath) {
        return new FamilyEntry(uri, PackUriHelper.CombinePath(familyName, filePath), null);
    }
    /// <summary>
    /// TakeFilePath may change the URI through its ref parameter before its path is combined with
    /// the family name.
    /// </summary>
    internal static FamilyEntry CreateFromUri(Uri uri, string familyName) {
        string filePath = PackUriHelper.TakeFilePath(ref uri);
        return CreateFromParts(uri, familyName, filePath);
    }
    internal static FamilyEntry CreateCopy(FamilyEntry entry) {
        return CreateFromUri(entry.GetBaseUri(), entry.GetName());
    }
    internal static FamilyEntry CreateLeaf(Uri uri, string familyName) {
        return new FamilyEntry(uri, familyName, leafMarker);
    }
    /// <summary>
    /// A segment that contains a comma is copied and passed through a Replace of one fixed string
    /// by another. After that, start and length cover the whole new string.
    /// </summary>
    private static FamilyEntry CreateParsed(Uri uri, string text, int start, int length) {
        if (text.IndexOf(',', start, length) >= 0) {
            text = text.Substring(start, length).Replace(StringLookup.ogo(-1326086985), StringLookup.ogo(-1325997502));
            start = 0;
            length = text.Length;
        }
        return new FamilyEntry(uri, NormalizeName(text, start, length), parsedMarker);
    }
    /// <summary>
    /// The text after the first '#' becomes the unescaped family name. A location before it that is
    /// absent or a valid part URI gives a relative URI. An absolute location must be a local file,
    /// and other text is resolved against the base URI. Example: #Arial gives a leaf named Arial
    /// with a null URI. A failed resolution or an empty fragment gives Empty.
    /// </summary>
    internal static FamilyEntry ResolveRelative(FamilyEntry entry, object context) {
        Uri uri = entry.GetBaseUri();
        string location;
        Uri resolved;
        string familyName;
        string relativePath;
        string fragment;
        bool found;
        if (SplitReference(entry.GetName(), out location, out fragment)) {
            resolved = null;
            relativePath = null;
            found = false;
            if (location == null || PackUriHelper.IsValidPartUri(location)) {
                relativePath = location;
                found = true;
            } else if (Uri.TryCreate(location, UriKind.Absolute, out resolved)) {
                found = PackUriHelper.IsLocalFile(resolved);
            } else if (uri != null) {
                if (PackUriHelper.TryGetPartPath(uri)) {
                    found = Uri.TryCreate(uri, location, out resolved);
                } else if (uri is ihf && location == StringLookup.ogo(-1326087016)) {
                    resolved = uri;
                    found = true;
                }
            }
            if (found) {
                familyName = Uri.UnescapeDataString(fragment);
                return new FamilyEntry((relativePath != null) ? new Uri(relativePath, UriKind.Relative) : resolved, familyName, leafMarker);
            }
        }
        return Empty;
    }
    /// <summary>
    /// Parses the first count segments with NextFamily, so count should not exceed the number of
    /// segments in the name.
    /// </summary>
    internal static FamilyEntry[] SplitFamilies(FamilyEntry entry, int count) {
        FamilyEntry[] families = new FamilyEntry[count];
        int index = 0;
        int position = 0;
        int start;
        int length;
        for (; index < count; index++) {
            position = NextFamily(entry.GetName(), position, out start, out length);
            families[index] = gmf.bfxg(CreateParsed(entry.GetBaseUri(), entry.GetName(), start, length));
        }
        return families;
    }
    internal bool HasNoName() {
        return GetName() == null;
    }
    internal bool HasNoChildren() {
        return children == leafMarker;
    }
    internal bool HasName() {
        return GetName().Length > 0;
    }
    /// <summary>
    /// Counting stops when NextFamily returns -1 or when it reaches 32, and the result is cached.
    /// Example: A, B, C counts 3. Entries with a marker return 0 without scanning.
    /// </summary>
    internal int CountFamilies() {
        if (familyCount < 0) {
            int count = 0;
            int position = 0;
            int start;
            int length;
            while ((position = NextFamily(GetName(), position, out start, out length)) > 0 && ++count != 32) {
            }
            familyCount = count;
        }
        return familyCount;
    }
    [IndexerName("Family")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FamilyEntry this[int index] {
        // Without children, the name is scanned again index + 1 times and the last segment found
        // is parsed. Example: index 1 of A, B, C gives B.
        get {
            if (children != null) {
                return children[index];
            }
            int start = -1;
            int length = 0;
            int current = 0;
            int position = 0;
            for (; current <= index; current++) {
                position = NextFamily(GetName(), position, out start, out length);
            }
            return gmf.bfxg(CreateParsed(GetBaseUri(), GetName(), start, length));
        }
    }
    /// <summary>
    /// A name with no segments leaves children null, so the next call tries the split again.
    /// </summary>
    internal void EnsureChildren() {
        if (children == null) {
            int count = CountFamilies();
            if (count != 0) {
                children = gmf.bfxf(this, count);
            }
        }
    }
    /// <summary>
    /// A leaf equals only a leaf with the same name and URI. Other entries match when name and URI
    /// are equal. Failing that, a parsed entry matches nothing, and two lists match when their
    /// counts are equal and each child matches in order. other is passed by ref, so the children
    /// split here stay in the caller's value.
    /// </summary>
    internal bool IsSameAs(ref FamilyEntry other) {
        if (HasNoChildren()) {
            if (!other.HasNoChildren() || GetName() != other.GetName()) {
                return false;
            }
            return GetBaseUri() == other.GetBaseUri();
        }
        if (other.HasNoChildren()) {
            return false;
        }
        if (GetName() == other.GetName() && GetBaseUri() == other.GetBaseUri()) {
            return true;
        }
        if (children == parsedMarker || other.children == parsedMarker) {
            return false;
        }
        int count = CountFamilies();
        if (other.CountFamilies() != count) {
            return false;
        }
        if (count != 0) {
            EnsureChildren();
            other.EnsureChildren();
            for (int i = 0; i < count; i++) {
                if (!children[i].IsSameAs(ref other.children[i])) {
                    return false;
                }
            }
        }
        return true;
    }
    public bool Equals(FamilyEntry other) {
        return IsSameAs(ref other);
    }
    public override bool Equals(object obj) {
        if (obj is FamilyEntry) {
            FamilyEntry other = (FamilyEntry)obj;
            return IsSameAs(ref other);
        }
        return false;
    }
    /// <summary>
    /// Leaves hash their name and URI; other entries fold their children's hashes, starting from 1.
    /// </summary>
    public override int GetHashCode() {
        if (HasNoChildren()) {
            if (GetBaseUri() == null) {
                return GetName().GetHashCode();
            }
            return ewz.aufc(ewz.aufb(GetBaseUri().GetHashCode()) + GetName().GetHashCode());
        }
        int hash = 1;
        if (CountFamilies() != 0) {
            EnsureChildren();
            for (int i = 0; i < children.Length; i++) {
                hash = ewz.aufb(hash) + children[i].GetHashCode();
            }
        }
        return ewz.aufc(hash);
    }
    public override string ToString() {
        return string.Format(null, StringLookup.ogo(-1326302794), GetBaseUri(), GetName(), HasNoChildren());
    }
    /// <summary>
    /// Skips leading white space, then reads up to a single comma or a zero char, keeping doubled
    /// commas inside the segment. It trims trailing white space and skips empty segments. It
    /// returns the position after the separator, or -1 with start at the end and length 0. Example:
    /// A,,B , C gives start 0 and length 4, returning 6, then start 7 and length 1, returning 9,
    /// then -1.
    /// </summary>
    private static int NextFamily(string text, int position, out int start, out int length) {
        int textLength = text.Length;
        while (position < textLength) {
            while (position < textLength && char.IsWhiteSpace(text[position])) {
                position++;
            }
            int first = position;
            while (position < textLength) {
                if (text[position] == ',') {
                    if (position + 1 >= textLength || text[position + 1] != ',') {
                        break;
                    }
                    position += 2;
                } else {
                    if (text[position] == '\0') {
                        break;
                    }
                    position++;
                }
            }
            int end = position;
            while (end > first && char.IsWhiteSpace(text[end - 1])) {
                end--;
            }
            if (first < end) {
                start = first;
                length = end - first;
                return position + 1;
            }
            position++;
        }
        start = textLength;
        length = 0;
        return -1;
    }
    /// <summary>
    /// An empty segment, or one ending in '#', gives the fixed prefix alone. Without '#', the
    /// prefix comes before the upper-cased segment. A leading '#' upper-cases the whole segment.
    /// Otherwise only the part from '#' on is upper-cased, so fonts/a.ttf#Arial becomes
    /// fonts/a.ttf#ARIAL.
    /// </summary>
    private static string NormalizeName(string text, int start, int length) {
        if (length == 0) {
            return StringLookup.ogo(-1325946163);
        }
        int hashIndex = text.IndexOf('#', start, length);
        if (hashIndex < 0) {
            return StringLookup.ogo(-1325946163) + text.Substring(start, length).ToUpperInvariant();
        }
        if (hashIndex + 1 == start + length) {
            return StringLookup.ogo(-1325946163);
        }
        if (hashIndex == start) {
            return text.Substring(start, length).ToUpperInvariant();
        }
        return text.Substring(start, hashIndex - start) + text.Substring(hashIndex, start + length - hashIndex).ToUpperInvariant();
    }
    /// <summary>
    /// Returns false with a null fragment when nothing follows the '#'; a leading '#' means there
    /// is no location.
    /// </summary>
    private static bool SplitReference(string reference, out string location, out string fragment) {
        int fragmentStart;
        if (reference[0] == '#') {
            location = null;
            fragmentStart = 1;
        } else {
            int hashIndex = reference.IndexOf('#');
            location = reference.Substring(0, hashIndex);
            fragmentStart = hashIndex + 1;
        }
        if (fragmentStart < reference.Length) {
            fragment = reference.Substring(fragmentStart);
            return true;
        }
        fragment = null;
        return false;
    }
}
