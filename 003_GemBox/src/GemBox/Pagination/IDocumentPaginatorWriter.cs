/*
 * Writes a paginated document to a stream; the path may be null.
 */
namespace GemBox.Pagination;

internal interface IDocumentPaginatorWriter
{
    void Write(IDocumentPaginator documentPaginator, string? path, Stream stream);
}
