/// <summary>
/// Supplies a TextStyleScaler via GetPage and a MeasureBase via GetResources.
/// </summary>
internal interface IOptionsProvider
{
    TextStyleScaler GetPage();
    MeasureBase GetResources();
}
