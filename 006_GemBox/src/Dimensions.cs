using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GemBox.Document;

internal sealed class Dimensions
{
	private readonly double horizontal;
	private readonly double vertical;

	public Dimensions(double horizontal, double vertical)
	{
		this.horizontal = horizontal;
		this.vertical = vertical;
	}

	public double GetHorizontal()
	{
		return this.horizontal;
	}
	
	public double GetVertical()
	{
		return this.vertical;
	}
}
