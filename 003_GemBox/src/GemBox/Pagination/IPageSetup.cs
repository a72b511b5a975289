/*
 * Print page setup: a print ticket or DevMode bytes, orientation, paper type and size, draft and
 * black-and-white flags, resolution on each axis, page order and an optional copy count.
 */
namespace GemBox.Pagination;

internal interface IPageSetup
{
    object? PrintTicket { get; }

    byte[]? DevMode { get; }

    bool IsLandscapeOrientation { get; }

    int PaperType { get; }

    double PageWidth { get; }

    double PageHeight { get; }

    bool IsDraftQuality { get; }

    bool IsBlackWhite { get; }

    int HorizontalPrintResolution { get; }

    int VerticalPrintResolution { get; }

    int PageOrder { get; }

    int? NumberOfCopies { get; }
}
