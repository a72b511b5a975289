/// <summary>
/// Source of font data, returned as a BindingContext.
/// </summary>
internal interface IFontSource
{
    #region Methods

    BindingContext GetFontData();

    #endregion
}
