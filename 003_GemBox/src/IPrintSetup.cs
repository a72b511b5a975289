/// <summary>
/// Print settings contract covering the page setup transform, an auto-size flag, header/footer and
/// margins.
/// </summary>
internal interface IPrintSetup
{
    AffineTransform GetPageSetup();

    bool GetUseAutoSize();

    void SetUseAutoSize(
        bool value
    );

    hiz GetHeaderFooter();

    LineData GetMargins();
}
