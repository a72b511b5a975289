using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface IBitSet : ICounterSet
    {
        int FindNext(int index);
        LayoutResult Union(LayoutResult result, int index);
        LayoutResult Intersect(LayoutResult result, int index);
        void Clear();
        bool Contains(int index);
    }
}
