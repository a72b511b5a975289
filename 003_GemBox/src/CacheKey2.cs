using System;

/// <summary>
/// Encapsulates a name and a scope.
/// </summary>
/// <remarks>
/// This structure is value-equatable (implements <see cref="IEquatable{T}">IEquatable&lt;<see
/// cref="CacheKey2" />&gt;</see> and provides the <c>==</c> and <c>!=</c>
/// operators). It is suitable for use as a dictionary key.
/// </remarks>
internal readonly struct CacheKey2 : IEquatable<CacheKey2>, IFormattable {

	private readonly string name;
	private readonly NumberMath scope;

	/// <summary>
	/// Initializes a new <see cref="CacheKey2" />.
	/// </summary>
	/// <param name="resourceName">
	/// The name.
	/// </param>
	/// <param name="scope">
	/// The scope.
	/// </param>
	public CacheKey2(string resourceName, NumberMath scope) {
		this.name = resourceName;
		this.scope = scope;
	}

	/// <summary>
	/// Gets the name.
	/// </summary>
	public string GetName() => name;

	/// <summary>
	/// Gets the scope.
	/// </summary>
	public NumberMath GetScope() => scope;

	/// <inheritdoc />
	public override int GetHashCode()
		=> HashBuilder.Combine(GetName().GetHashCode(), GetScope().GetHashCode());

	/// <summary>
	/// Determines whether the specified object is equal to the current object.
	/// </summary>
	/// <param name="other">The object to compare with the current object.</param>
	/// <returns>
	/// <see langword="true" /> if the specified object is equal to the current object; otherwise,
	/// <see langword="false" />.
	/// </returns>
	public bool Equals(CacheKey2 other) {
		// Names are compared with ordinal string equality; the scope is compared only when the
		// names match.
		if (this.GetName() == other.GetName())
			return this.GetScope().Equals(other.GetScope());
		else
			return false;
	}

	/// <inheritdoc />
	public override bool Equals(object? obj) {
		// A boxed CacheKey2 is unboxed and compared by value; null or any other type yields false.
		if (obj is CacheKey2 reference) {
			return this.Equals(reference);
		}
		return false;
	}

	/// <inheritdoc />
	public override string ToString()
		=> this.ToString(null, null);

	/// <inheritdoc />
	public string ToString(string? format, IFormatProvider? formatProvider)
		=> this.GetName() + StringTable.GetLabel(-535634496) + this.GetScope().ToString(format, formatProvider);

	/// <summary>
	/// Determines whether the two specified <see cref="CacheKey2" /> instances' values are equal.
	/// </summary>
	/// <param name="left">The left-hand argument.</param>
	/// <param name="right">The right-hand argument.</param>
	/// <returns>
	/// <see langword="true" /> if <paramref name="left" /> and <paramref name="right" /> have the same
	/// value; otherwise <see langword="false" />.
	/// </returns>
	public static bool operator ==(CacheKey2 left, CacheKey2 right) => left.Equals(right);

	/// <summary>
	/// Determines whether the two specified <see cref="CacheKey2" /> instances' values are
	/// unequal.
	/// </summary>
	/// <param name="left">The left-hand argument.</param>
	/// <param name="right">The right-hand argument.</param>
	/// <returns>
	/// <see langword="true" /> if <paramref name="left" /> and <paramref name="right" /> do not have
	/// the same value; otherwise <see langword="false" />.
	/// </returns>
	public static bool operator !=(CacheKey2 left, CacheKey2 right) => !(left == right);
}
