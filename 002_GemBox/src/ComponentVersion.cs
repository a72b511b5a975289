/// <summary>
/// Immutable value holding a name and three 16-bit version numbers. Equality, hashing and the text
/// form all use all four parts, so versions with equal numbers but different names differ.
/// </summary>
internal readonly struct ComponentVersion : System.IEquatable<ComponentVersion> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string name;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ushort major;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ushort minor;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ushort build;

	/// <summary>
	/// Name-only form, which sets all three numbers to 0.
	/// </summary>
	public ComponentVersion(string name)
		: this(name, 0, 0, 0) { }

	/// <summary>
	/// The width, height and depth arguments become major, minor and build in that order. A null
	/// name throws, although default(ComponentVersion) skips this check and carries a null name.
	/// </summary>
	public ComponentVersion(string name, ushort width, ushort height, ushort depth) {
		this.name = name ?? throw new System.ArgumentNullException(ResourceStrings.ResolveString(1898411049));
		major = width;
		minor = height;
		build = depth;
	}

	public string GetName() {
		return name;
	}

	public ushort GetMajor() {
		return major;
	}

	public ushort GetMinor() {
		return minor;
	}

	public ushort GetBuild() {
		return build;
	}

	public static bool operator ==(ComponentVersion left, ComponentVersion right) {
		return left.Equals(right);
	}

	public static bool operator !=(ComponentVersion left, ComponentVersion right) {
		return !left.Equals(right);
	}

	public override bool Equals(object obj) {
		return obj is ComponentVersion other && Equals(other);
	}

	public bool Equals(ComponentVersion other) {
		// String == is ordinal and case-sensitive, so names that differ only in case are unequal.
		return GetName() == other.GetName() && GetMajor() == other.GetMajor() && GetMinor() == other.GetMinor() && GetBuild() == other.GetBuild();
	}

	public override int GetHashCode() {
		// Combines the same four values that Equals compares, so equal versions get equal hash
		// codes.
		return System.HashCode.Combine(GetName(), GetMajor(), GetMinor(), GetBuild());
	}

	public override string ToString() {
		// The name comes first, then major, minor and build, each joined by a resolved separator
		// string.
		return $"{GetName()}{ResourceStrings.ResolveString(1898411100)}{GetMajor()}{ResourceStrings.ResolveString(1898411093)}{GetMinor()}{ResourceStrings.ResolveString(1898411093)}{GetBuild()}";
	}
}
