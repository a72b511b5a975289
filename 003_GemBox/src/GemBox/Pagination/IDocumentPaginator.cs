/*
 * A paginated document: its page count and properties, and for each page its size, content padding
 * and page setup, rendering onto a surface the caller supplies, and optional context objects
 * looked up by type.
 */
using GemBox.Drawing;

namespace GemBox.Pagination;

internal interface IDocumentPaginator
{
    IDocumentPaginatorSource Source { get; }

    int PageCount { get; }

    IDocumentPaginatorProperties Properties { get; }

    Size GetPageSize(int pageNumber);

    Thickness GetPageContentPadding(int pageNumber, object? rendererContext);

    void RenderPage(int pageNumber, object targetSurface, object? rendererContext);

    IPageSetup? GetPageSetup(int pageNumber, IPageSetup? currentPageSetup);

    object? GetContext(Type contextType);
}
