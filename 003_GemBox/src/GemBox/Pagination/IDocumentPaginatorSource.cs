/*
 * Anything that can hand out a paginator for its document.
 */
namespace GemBox.Pagination;

internal interface IDocumentPaginatorSource
{
    IDocumentPaginator GetDocumentPaginator();
}
