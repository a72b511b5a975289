/// <summary>
/// Fills a DocumentContext in a fixed order: a virtual check may skip everything; otherwise
/// BeforeApply runs, then the three factory products are set, then AfterApply.
/// </summary>
internal abstract class PdfWriterCore2
{
	private readonly DocumentContext context;

	protected abstract PdfDocumentParser CreatePrimary();

	protected abstract PdfHeader CreateSecondary();

	protected abstract XrefSection CreateTertiary();

	private protected PdfWriterCore2(DocumentContext renderer)
	{
		this.context = renderer;
	}

	public DocumentContext GetContext()
	{
		return this.context;
	}

	public void Apply()
	{
		if (this.__n1adad2424fe16cb79daad5da())
		{
			this.BeforeApply();
			// The first two products are created only when the context lacks them, while the third
			// replaces the reader on every Apply.
			if (!this.GetContext().HasContext())
			{
				this.GetContext().SetContext(this.CreatePrimary());
			}
			if (!this.GetContext().HasInfo())
			{
				this.GetContext().SetInfo(this.CreateSecondary());
			}
			var boundingBox = this.CreateTertiary();
			this.GetContext().SetReader(boundingBox);
			this.AfterApply();
		}
	}

	protected virtual bool __n1adad2424fe16cb79daad5da()
	{
		return true;
	}

	protected virtual void BeforeApply()
	{
		// No default implementation.
	}

	protected virtual void AfterApply()
	{
		// No default implementation.
	}
}
