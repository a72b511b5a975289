/// <summary>
/// Summary access over a document; both properties defer to the shared object held by the base
/// class.
/// </summary>
internal abstract class DocumentSummaryBase : SummaryBase {
	/// <summary>
	/// Initializes a new instance of the <see cref="DocumentSummaryBase" /> class.
	/// </summary>
	/// <param name="document">Document for POIFS</param>
	public DocumentSummaryBase(External.NPOI.POIDocument document) : base(document) { }

	/// <summary>
	/// Gets the <see cref="DocumentSummaryInformation" /> of the OLE2 filesystem that is behind the provided filesystem.
	/// </summary>
	public virtual External.NPOI.HPSF.DocumentSummaryInformation DocSummaryInformation => this.bluf.cnde();

	/// <summary>
	/// Gets the <see cref="SummaryInformation" /> of the OLE2 filesystem that is behind the provided filesystem.
	/// </summary>
	public virtual External.NPOI.HPSF.SummaryInformation SummaryInformation => this.bluf.cndg();

	/// <summary>
	/// Detaching wraps this instance in a DocumentSummaryText.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public override SummaryBase Detach() {
		return new DocumentSummaryText(this);
	}
}
