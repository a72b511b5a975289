/// <summary>
/// Object whose anchor, a cfb value, is read with GetAnchor and replaced with SetAnchor.
/// </summary>
internal interface IAnchoredObject : ConvertedStroke
{
    #region Methods

    cfb GetAnchor();
    void SetAnchor(cfb p0);

    #endregion
}
