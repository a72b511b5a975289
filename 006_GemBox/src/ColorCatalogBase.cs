using System;
using System.Diagnostics;

internal interface ColorCatalogBase {
    ItemList Convert(ColorName color);
    ItemList GetDefaultNotDefCharacterFallback();
}
