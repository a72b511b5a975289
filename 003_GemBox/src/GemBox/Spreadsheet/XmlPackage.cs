namespace GemBox.Spreadsheet;

using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Xml;
using GemBox.Spreadsheet.ConditionalFormatting;


/// <summary>
/// A plain container with public mutable fields. Parts starts empty and never null.
/// </summary>
internal sealed class XmlPackage
{
    public XmlDocument Document = null;
    public List<XmlPart> Parts = new List<XmlPart>();

    internal sealed class XmlPart
    {
        public string PartName = null;
        public string Target = null;
        public string RelationshipId = null;
        public object Value = null;
    }
}
