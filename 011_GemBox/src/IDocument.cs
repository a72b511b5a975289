using System;

/// <summary>
/// Represents a document.
/// </summary>
internal interface IDocument
{
	DocumentCatalog GetCatalog();

	/// <summary>
	/// Gets the number of pages in the document.
	/// </summary>
	int PageCount
	{
		get;
	}

	IDateParser GetInfo();

	int GetVersion();

	/// <summary>
	/// It returns IDocument rather than a concrete type, so callers that need more must cast.
	/// </summary>
	IDocument Clone();

	/// <summary>
	/// Gets the page at the specified index.
	/// </summary>
	/// <param name="index">The index.</param>
	/// <returns>The page.</returns>
	DoubleSize GetPage(int index);

	ImageCropRegion GetObject(int id, object key);

	/// <summary>
	/// It takes the same id and key pair that GetObject reads.
	/// </summary>
	void SetObject(int id, object key, object value);

	IValueReader GetDocumentBookmark(int id, IValueReader defaultValue);

	/// <summary>
	/// The signature matches IServiceProvider, though this interface does not derive from it.
	/// </summary>
	object GetService(Type serviceType);
}
