using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    // ========================================
    // Interfaces
    // ========================================
    internal interface INodeLink
    {
        object Variance();
        uint Count();
        void Add(WorksheetItem item);
        void Merge(INodeLink other);
    }
}
