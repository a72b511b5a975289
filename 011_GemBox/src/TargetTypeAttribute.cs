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

[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
internal sealed class TargetTypeAttribute : Attribute
{
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Type targetType;
	public TargetTypeAttribute(Type targetType)
	{
		this.targetType = targetType;
	}
	public Type GetTargetType()
	{
		return targetType;
	}
}
