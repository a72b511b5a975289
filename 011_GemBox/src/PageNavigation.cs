/*
 * Tracks a fixed page count, a flag for whether there is more than one page, and a current page
 * index that starts at 0.
 */
using System;

internal sealed class PageNavigation {
    private readonly Int32 pageCount;
    private Boolean hasMultiplePages;
    private Int32 currentPage;

    public PageNavigation(Int32 pageCount) {
        this.pageCount = pageCount;
        // The flag is derived once here: 1 page gives false and 2 pages give true.
        // SetHasMultiplePages can later change it without regard to pageCount.
        SetHasMultiplePages(GetPageCount() > 1);
        SetCurrentPage(0);
    }

    public Int32 GetPageCount() {
        return pageCount;
    }

    public Boolean GetHasMultiplePages() {
        return hasMultiplePages;
    }

    public void SetHasMultiplePages(Boolean value) {
        hasMultiplePages = value;
    }

    public Int32 GetCurrentPage() {
        return currentPage;
    }

    public void SetCurrentPage(Int32 value) {
        currentPage = value;
    }
}
