using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface ISortableItem : IComparable
    {
        ISortableItem GetLeft();
        void SetLeft(ISortableItem item);
        ISortableItem GetRight();
        void SetRight(ISortableItem item);
        bfu GetColor();
        void SetColor(bfu color);
        ISortableItem GetParent();
        void SetParent(ISortableItem item);
        ISortableItem GetGrandparent();
        ISortableItem GetSibling();
        ISortableItem GetLinked();
        void SetLinked(ISortableItem item);
    }
}
