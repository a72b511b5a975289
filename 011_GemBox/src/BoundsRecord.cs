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

internal abstract class BoundsRecord
{
	public BoundsRecord(int minX, int minY, int maxX, int maxY)
	{
		this.MinX = minX;
		this.MinY = minY;
		this.MaxX = maxX;
		this.MaxY = maxY;
	}
	public BoundsRecord()
	{
	}
	public int MinX;
	public int MinY;
	public int MaxX;
	public int MaxY;
	public override string ToString()
	{
		return StringTable.bvwc(-1060648639) + MinX.ToString() + StringTable.bvwc(-1060648620) + MinY.ToString() + StringTable.bvwc(-1060648280) + MaxX.ToString() + StringTable.bvwc(-1060648286) + MaxY.ToString();
	}
}
