/*
 * Header or footer text split into left, center and right sections.
 */
using System;

internal interface IHeaderFooterText
{
    #region Properties

    String Left { get; set; }
    String Center { get; set; }
    String Right { get; set; }

    #endregion
}
