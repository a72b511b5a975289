/*
 * Immutable holder of a pen style, object id, brush style, color, hatch style, length and index
 * list, set once by the private constructor and read through getters. The getter names don't
 * follow the fields: GetDocument returns the pen style, GetResources the brush style, GetContext
 * the color and GetFilter the hatch style.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal sealed class DrawCommand
{
	private readonly PenStyle penStyle;
	private readonly uint objectId;
	private readonly BrushStyle brushStyle;
	private readonly RgbaColor color;
	private readonly HatchStyle hatchStyle;
	private readonly uint length;
	private readonly IReadOnlyList<uint> indices;

	private DrawCommand(PenStyle penStyle, uint objectId, BrushStyle brushStyle, RgbaColor color, HatchStyle hatchStyle, uint length, IReadOnlyList<uint> indices)
	{
		this.penStyle = penStyle;
		this.objectId = objectId;
		this.brushStyle = brushStyle;
		this.color = color;
		this.hatchStyle = hatchStyle;
		this.length = length;
		this.indices = indices;
	}

	public PenStyle GetDocument() => penStyle;
	public uint GetObjectId() => objectId;
	public BrushStyle GetResources() => brushStyle;
	public RgbaColor GetContext() => color;
	public HatchStyle GetFilter() => hatchStyle;
	public uint GetLength() => length;
	public IReadOnlyList<uint> GetIndices() => indices;
}
