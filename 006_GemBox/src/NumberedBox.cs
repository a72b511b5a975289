using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using GemBox.Document;

/// <summary>
/// Grid bounds that also carry a column count and a row count. The parameterless constructor leaves
/// every field at zero.
/// </summary>
internal sealed class NumberedBox : GridBounds
{
	public int Columns;

	public int Rows;

	public NumberedBox(int left, int top, int right, int bottom, int columns, int rows) : base(left, top, right, bottom)
	{
		this.Columns = columns;
		this.Rows = rows;
	}

	public NumberedBox()
	{
	}

	public override string ToString()
	{
		return base.ToString() + ResourceStrings.GetString(-1865183238) + this.Columns.ToString() + ResourceStrings.GetString(-1865183252) + this.Rows.ToString();
	}
}
