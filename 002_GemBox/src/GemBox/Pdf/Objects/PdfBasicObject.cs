using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Pdf.Objects;

/// <summary>
/// Represents a base type for any PDF object.
/// </summary>
[DebuggerDisplay("{" + nameof(DebuggerDisplayValue) + ",nq}", Type = "{" + nameof(DebuggerDisplayType) + ",nq}")]
public abstract class PdfBasicObject
{
	/// <summary>
	/// The private protected constructor keeps every PDF object type inside this assembly.
	/// </summary>
	private protected PdfBasicObject() { }
	/// <summary>
	/// Represents the null PDF object.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static PdfBasicObject Null => NullObject.Instance;
	/// <summary>
	/// Returns the type of this PDF object.
	/// </summary>
	public abstract PdfBasicObjectType ObjectType { get; }
	internal abstract bool IsValue();
	internal abstract bool IsContainer();
	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>A string that represents the current object.</returns>
	public abstract override string ToString();
	internal virtual bool IsNull() => false;
	internal virtual bool IsDirect() => true;
	internal virtual bool IsIndirect() => false;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal virtual string DebuggerDisplayValue => ToString();
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string DebuggerDisplayType => PdfObjectExtensions3.GetTypeName(this.GetType());
	internal PdfBasicObject ResolveDirect()
	{
		// Only PdfIndirectObject reports IsDirect as false, so the cast holds; reading Value may
		// load the object from its document.
		return IsDirect() ? this : ((PdfIndirectObject)this).Value;
	}
	internal PdfBasicObject GetOwningContainer()
	{
		if (IsValue() || IsIndirect())
			return this;

		// A direct container nested straight inside an indirect object returns that indirect
		// object; any other container returns itself.
		var parent = ((PdfBasicContainer)this).Parent;
		return parent is not null && parent.IsIndirect() ? parent : this;
	}
	internal PdfBasicObject ResolveContainer()
	{
		// Values are immutable and returned unchanged; containers go through GetWritable(false).
		return IsValue() ? this : ((PdfBasicContainer)this).GetWritable(false);
	}

	/// <summary>
	/// Singleton behind PdfBasicObject.Null; Equals compares by reference, so only this instance
	/// equals it, with hash 0.
	/// </summary>
	private sealed class NullObject : PdfBasicValue
	{
		private NullObject() { }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly NullObject Instance = new NullObject();
		public override PdfBasicObjectType ObjectType => PdfBasicObjectType.Null;
		internal override bool IsNull() => true;
		public override bool Equals(object? obj) => obj == (object)Null;
		public override int GetHashCode() => 0;
		public override string ToString() => ResourceStrings.ResolveString(1898330677);
	}
}
