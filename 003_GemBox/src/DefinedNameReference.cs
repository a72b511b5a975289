using System;
using GemBox.Spreadsheet;

/// <summary>
/// Represents a reference to a defined name.
/// </summary>
internal sealed class DefinedNameReference : FormulaReference
{
	internal readonly DefinedName definedName;

	internal DefinedNameReference(ExcelFile file, DefinedName value) : base(file)
	{
		this.definedName = value;
	}

	/// <summary>
	/// Gets the kind of this expression.
	/// </summary>
	public override NameKind Target()
	{
		return NameKind.DefinedName;
	}

	/// <summary>
	/// Gets the value of this expression.
	/// </summary>
	public override object Value()
	{
		return definedName;
	}

	internal override ExcelFile Owner()
	{
		// Null when no defined name is held.
		return definedName?.cqha().axpj();
	}

	#region Create

	public static DefinedNameReference Create(ExcelFile owner, string definedName, ExcelWorksheet sheet)
	{
		return Create((CalculationOptions2)FormulaReference.DefaultKind, owner, definedName, sheet);
	}

	public static DefinedNameReference Create(CalculationOptions2 options, ExcelFile owner, string definedName, ExcelWorksheet sheet)
	{
		return options.__ne7dfe4659ba3bd8985ecfb73(owner, definedName, sheet);
	}

	#endregion
	#region Equals

	/// <summary>
	/// Returns a value indicating whether this instance is equal to a specified object.
	/// </summary>
	/// <param name="obj">An object to compare with this instance.</param>
	/// <returns>
	/// <c>true</c> if <paramref name="obj"/> has the same value as this instance; otherwise, <c>false</c>.
	/// </returns>
	public override bool Equals(object obj)
	{
		var other = obj as DefinedNameReference;
		return other != null && EqualsCore(other);
	}

	private bool EqualsCore(DefinedNameReference other)
	{
		// Equal only when both belong to the same file instance and the defined names are equal.
		return ReferenceEquals(this, other) || (other != null && ReferenceEquals(this.File, other.File) && Equals(this.definedName, other.definedName));
	}

	/// <summary>
	/// Returns the hash code for this instance.
	/// </summary>
	/// <returns>A 32-bit signed integer hash code.</returns>
	public override int GetHashCode()
	{
		return HashBuilder.Combine(HashCodeExtensions.SafeHashCode(this.File), HashCodeExtensions.SafeHashCode(this.definedName));
	}

	#endregion
	/// <summary>
	/// Gets the cell range this expression references.
	/// </summary>
	/// <returns>The cell range this expression references.</returns>
	public override CellRange Range() => definedName.cqhi(null);

	/// <summary>
	/// Transforms formula expression into a string using the specified formula writer.
	/// </summary>
	/// <param name="writer">The writer for transforming formula.</param>
	/// <returns>The formula string.</returns>
	public override string __n2424047c07da8e709cddbe82(IFormulaWriter writer) => writer.WriteNameReference(this);

	/// <summary>
	/// Transforms formula expression into a string using the specified formula writer.
	/// </summary>
	/// <param name="writer">The writer for transforming formula.</param>
	/// <param name="ownerCell">The owner cell.</param>
	/// <returns>The formula string.</returns>
	public override string Format(IFormulaWriter writer, ExcelCell ownerCell) => writer.WriteNameReference(this);
}
