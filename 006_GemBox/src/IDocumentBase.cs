/// <summary>
/// Exposes one getter that returns execution settings.
/// </summary>
internal interface IDocumentBase
{
	ExecutionSettings GetElementDescriptor();
}
