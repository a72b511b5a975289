using GemBox.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Numerics;

namespace GemBox.Spreadsheet
{

    internal interface IObservableList : hfs
    {
        IEnumerator<Element4> GetElements();
        void AddElement(Element4 element);
        hfs FirstChild { get; set; }
        hfs LastChild { get; set; }
    }
}
