internal sealed partial class DocumentBuilder : hjk<DocumentBuilder>
{
	public DocumentBuilder(bij options)
	{
		// A null options argument is replaced by a new bij.
		aurf(options ?? new bij());
	}
}
