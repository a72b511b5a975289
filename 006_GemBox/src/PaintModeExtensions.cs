using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GemBox.Document;

internal static class PaintModeExtensions
{
	private static readonly PaintTarget[] targets = { PaintTarget.Fill, PaintTarget.Stroke, PaintTarget.Fill | PaintTarget.Stroke, PaintTarget.None, PaintTarget.Fill | PaintTarget.Clip, PaintTarget.Stroke | PaintTarget.Clip, PaintTarget.Fill | PaintTarget.Stroke | PaintTarget.Clip, PaintTarget.Clip };
	private static readonly PaintOperator[] operators = { PaintOperator.None, PaintOperator.Fill, PaintOperator.Stroke, PaintOperator.FillStroke, PaintOperator.Clip, PaintOperator.FillClip, PaintOperator.StrokeClip, PaintOperator.FillStrokeClip };

	public static bool HasFlag(this PaintOperator operation, PaintTarget flag)
	{
		// A PaintOperator's position in the operators array doubles as its PaintTarget bit value,
		// so the conversion is an array lookup. The two arrays' order must stay as it is.
		return PaintModeExtensions.HasFlag((PaintTarget)Array.IndexOf(PaintModeExtensions.operators, operation), flag);
	}

	public static bool HasFlag(this PaintTarget target, PaintTarget flag)
	{
		return (target & flag) == flag;
	}

	public static PaintOperator SetFlag(this PaintOperator operation, PaintTarget flag, bool enabled)
	{
		// The operator becomes a flag set, the bit is changed, and the result is mapped back to an
		// operator through its position in the targets array.
		return (PaintOperator)Array.IndexOf(PaintModeExtensions.targets, PaintModeExtensions.SetFlag((PaintTarget)Array.IndexOf(PaintModeExtensions.operators, operation), flag, enabled));
	}
	
	public static PaintTarget SetFlag(this PaintTarget target, PaintTarget flag, bool enabled)
	{
		return enabled ? target | flag : (PaintTarget)((int)target & ~(int)flag);
	}
}
