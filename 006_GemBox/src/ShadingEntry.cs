/*
 * Wraps a PDF dictionary and reads and writes two inheritable keys: a required, object-typed key
 * holding a function and an optional, dictionary-typed key holding resources. The static
 * constructor passes DataSource2.bnmd a factory that builds instances from a dictionary, and the
 * private constructor leaves creation to that factory.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

#region Public class

/// <summary>
///   <para>Dictionary content of a shading pattern.</para>
/// </summary>
internal sealed class ShadingEntry : PdfObjectBase2
{
	#region Static members

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor FunctionKey = new PdfKeyDescriptor("qvdw40Y4Ct5qs", PdfObjectType2.Object, 189, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor ResourcesKey = new PdfKeyDescriptor("W8PMirDSMIKl", PdfObjectType2.Dictionary, 189, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

	static ShadingEntry()
	{
		DataSource2.bnmd(TypeFactory.axri<ShadingEntry>(a => new ShadingEntry(a)));
	}

	#endregion

	#region ctor

	/// <summary>
	///   <para>Creates a new instance of this class based on a specific content.</para>
	/// </summary>
	private ShadingEntry(PdfDictionary a) : base(a)
	{
	}

	#endregion

	#region Overridden protected methods

	internal override void __n261a26a857acbe9fc60148c4()
	{
		this.SetNumberValue(EntryType.Shading);
	}

	[SpecialName] private protected override bool CheckVisibility() => true;

	#endregion

	#region Public methods

	public ExtGStateResource GetFunction() => ExtGStateResource.bmko(this.bzjx.GetInheritableValue(FunctionKey));

	public void SetFunction(ExtGStateResource a)
	{
		PdfDictionary b = this.bzjx;
		PdfKeyDescriptor c = FunctionKey;
		// Null is rejected before anything is written. The stored value is derived from the
		// resource's resolved source stream, not from the wrapper itself.
		if (a == null)
			throw new ArgumentNullException("Shading");

		b.SetInheritableValue(c, a.bmkr(this.cyze).GetSourceObject().ResolveStream().srt());
	}

	#endregion

	#region Internal methods

	internal void SetResources(DefaultValueSource a)
	{
		// A null argument passes null to SetInheritableValue; otherwise the result of the source
		// object's cpuf(false) is stored.
		this.bzjx.SetInheritableValue(ResourcesKey, a?.GetSourceObject().cpuf(false));
	}

	#endregion
}

#endregion
