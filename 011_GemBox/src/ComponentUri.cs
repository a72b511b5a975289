/*
 * Identifies a font resource by a ResourceKey built from a path, optionally qualified by assembly
 * name and version. Through the IStyleRecord interface it also carries an attached FontDescriptor
 * and an enabled flag. Equality and hashing go through FontExtensions, and the key's URI is split
 * into an assembly part and a path part on demand.
 */
using System.Diagnostics;

internal sealed class ComponentUri : IStyleRecord, System.IEquatable<IStyleRecord>, System.IEquatable<ComponentUri> {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ResourceKey key;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontDescriptor descriptor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool enabled;

	public ComponentUri(string path) {
		key = ResourceKey.vwm(null, path);
	}

	public ComponentUri(string assemblyName, string path) {
		key = ResourceKey.vwm(FontDefaults.bddv(assemblyName), StringTable.bvwc(-1061017322) + path);
	}

	public ComponentUri(string assemblyName, string version, string path) {
		key = ResourceKey.vwm(FontDefaults.bddv(assemblyName, version), StringTable.bvwc(-1061017322) + path);
	}

	internal ComponentUri(ResourceKey key, FontDescriptor descriptor) {
		this.key = key;
		this.descriptor = descriptor;
	}

	internal static ComponentUri FromDescriptor(FontDescriptor descriptor) {
		if (descriptor == null) {
			return null;
		}
		return new ComponentUri(ResourceKey.vwn(descriptor.Spec()), descriptor);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal FontDescriptor Parent {
		get {
			FontDescriptor result = FontExtensions.GetOrResolveFont(this);
			// The font is resolved before the flag is checked, so resolution happens either way;
			// the result is returned only while the enabled flag is false.
			if (!enabled) {
				return result;
			}
			else {
				return null;
			}
		}
	}

	public string GetPath() {
		if (key.vwk() == null) {
			return key.vwl();
		}
		// When the key has a URI, the first three characters are dropped; a shorter string throws
		// ArgumentOutOfRangeException.
		return key.vwl().Substring(3);
	}

	/// <summary>
	/// Yields the assembly part of the key's URI, or null for local or unparsable URIs.
	/// </summary>
	internal string GetSourcePath() {
		string pathPart;
		string assemblyPart;
		SplitUri(key.vwk(), out assemblyPart, out pathPart);
		return assemblyPart;
	}

	internal string GetTrimmedPath() {
		string pathPart;
		string assemblyPart;
		SplitUri(key.vwk(), out assemblyPart, out pathPart);
		// Drops only one trailing slash; a null part from SplitUri is returned as is.
		if (pathPart != null && pathPart.EndsWith('/')) {
			pathPart = pathPart.Substring(0, pathPart.Length - 1);
		}
		return pathPart;
	}

	private static void SplitUri(System.Uri uri, out string assemblyPart, out string pathPart) {
		bool isLocal;
		string path;
		// A null URI, or one that UriHelper2.bkxn rejects, leaves both parts null. A local URI has
		// no assembly part; otherwise EntryOptions.aixh splits the path and aixe supplies the
		// assembly part.
		if (uri != null && UriHelper2.bkxn(uri, out isLocal, out path)) {
			if (isLocal) {
				assemblyPart = null;
				pathPart = path;
				return;
			}
			assemblyPart = EntryOptions.aixh(path, out pathPart).aixe();
			return;
		}
		assemblyPart = null;
		pathPart = null;
	}

	internal System.Collections.Generic.ICollection<FontDescriptor2> GetRelationships() {
		// Each face of the resolved font becomes a FontDescriptor2 owned by this instance,
		// carrying that face's fill mode.
		System.Func<ComponentUri, FontBase2, FontDescriptor2> func = (ComponentUri owner, FontBase2 relationship) => new FontDescriptor2(owner, relationship.GetFillMode(), relationship);
		return new MappedReadOnlyCollection<ComponentUri, FontDescriptor2>(FontExtensions.GetOrResolveFont(this).Faces(), this, func);
	}

	public bool Equals(ComponentUri other) {
		return FontExtensions.IsSameFont(this, other);
	}

	/// <summary>
	/// Null or another type compares unequal.
	/// </summary>
	public override bool Equals(object obj) {
		ComponentUri other = obj as ComponentUri;
		return other != null && FontExtensions.IsSameFont(this, other);
	}

	public override int GetHashCode() {
		return FontExtensions.GetFontHashCode(this);
	}

	public override string ToString() {
		return GetPath();
	}

	bool System.IEquatable<IStyleRecord>.Equals(IStyleRecord other) {
		return FontExtensions.IsSameFont(this, other);
	}

	/// <summary>
	/// Returns the field by reference, so callers can change the key in place.
	/// </summary>
	ref ResourceKey IStyleRecord.GetRecord() {
		return ref key;
	}

	FontDescriptor IStyleRecord.GetFormatKey() {
		return descriptor;
	}

	void IStyleRecord.SetFormatKey(FontDescriptor value) {
		descriptor = value;
	}

	bool IStyleRecord.IsEnabled() {
		return enabled;
	}

	void IStyleRecord.SetEnabled(bool value) {
		enabled = value;
	}

	bool IStyleRecord.__n13bcbe42ed766ba945b21abd() {
		return false;
	}
}
