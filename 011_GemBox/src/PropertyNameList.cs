using System;
using System.Drawing;
using System.Numerics;
using System.Linq;
using System.Globalization;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.IO.Packaging;
using System.Buffers;
using System.Drawing.Text;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using GemBox.DrawingML;
using GemBox.Presentation;
using Math = System.Math;
using AttributeTargets = System.AttributeTargets;
using DrawingColor = System.Drawing.Color;
using ListDictionary = System.Collections.Specialized.ListDictionary;
using RectangleF = System.Drawing.RectangleF;

internal static class PropertyNameList
{
	public static readonly IEnumerable<string> IgnoredMemberNames = XmlNameTableExtensions.AsNames(typeof(ReservedNameSource), new string[] { StringTable.bvwc(-1060936967), StringTable.bvwc(-1060937160), StringTable.bvwc(-1060937166) });
}
