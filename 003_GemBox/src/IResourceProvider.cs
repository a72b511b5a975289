/// <summary>Resource provider.</summary>
internal interface IResourceProvider
{
	/// <summary>Creates the resource.</summary>
	DocumentContext CreateResource();
}
