using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


internal interface ISeriesOptions : IFontSource
{
    ICollectionItem GetMarker();

    void SetMarker(ICollectionItem marker);

    bool IsVisible();

    bool IsSmooth();

    bool IsStacked();

    bool IsInverted();

    IAxisItem GetAxis();

    ConversionMode GetConversionMode();

    FormElement GetElement();

    FormatSpec GetFormat();

    void ApplyOptions(BindingContext context);
}
