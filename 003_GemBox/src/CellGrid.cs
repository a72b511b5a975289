/*
 * Presents a flat row-major array of cells as a read-only rectangle anchored at an absolute row
 * and column. Create checks the cell count, and the accessors index into the array, copy it out
 * whole or per row, or format the block's absolute address. Enumeration walks the cells in row
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

internal sealed class CellGrid<T> : ReadOnlyCollection<T>, IEnumerable<T>
	where T : External.NPOI.SS.UserModel.ICell
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int height, width;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T[] data;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int firstRow, firstColumn;

	private CellGrid(int firstRow, int firstColumn, int height, int width, T[] data)
	{
		this.firstRow = firstRow;
		this.firstColumn = firstColumn;

		this.height = height;
		this.width = width;
		this.data = data;
	}

	public static CellGrid<T> Create(int firstRow, int firstColumn, int height, int width, List<T> list, Type type)
	{
		int length = list.Count;
		// A 2 by 3 grid needs exactly six cells; any other count is rejected before the grid is
		// built.
		if ((height * width) != length)
			throw new ArgumentException("height * width != list.Count");

		var data = (T[])Array.CreateInstance(type, length);
		data = list.ToArray();

		return new CellGrid<T>(firstRow, firstColumn, height, width, data);
	}

	public T GetCell(int row, int column)
	{
		if (row < 0 || row >= height)
			throw new IndexOutOfRangeException("Argument row '" + row + "' is invalid. It must be from 0 to " + (height - 1) + ".");
		if (column < 0 || column >= width)
			throw new IndexOutOfRangeException("Argument column '" + column + "' is invalid. It must be from 0 to " + (width - 1) + ".");

		// Row-major offset: with width 3, row 1 and column 2 map to 3 * 1 + 2 = 5.
		int offset = width * row + column;
		return data[offset];
	}

	[SpecialName]
	public T FirstCell() { return data[0]; }

	[SpecialName]
	public T[] ToLinearArray() { return (T[])data.Clone(); }

	[SpecialName]
	public T[][] ToJaggedArray()
	{
		Type type = data.GetType();
		// The arrays are created from the runtime type of the data array and its element type, so
		// rows keep that concrete element type; row i copies the width cells starting at width *
		// i.
		T[][] result = (T[][])Array.CreateInstance(type, height);
		type = type.GetElementType();
		for (int i = height - 1; i >= 0; i--)
		{
			T[] row = (T[])Array.CreateInstance(type, width);
			int offset = width * i;
			Array.Copy(data, offset, row, 0, width);
			result[i] = row;
		}
		return result;
	}

	[SpecialName]
	public int RowCount() { return height; }
	[SpecialName]
	public int ColumnCount() { return width; }
	[SpecialName]
	public int CellCount() { return height * width; }

	[SpecialName]
	public string GetAddress()
	{
		// Offsets are absolute: a grid starting at row 2 with height 3 covers rows 2 through 4.
		var range = new RangeAddress(firstRow, firstRow + height - 1, firstColumn, firstColumn + width - 1);
		return range.ToRangeReferenceString();
	}

	public IEnumerator<T> GetEnumerator() { return new Enumerator2<T>(data); }
	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

	internal sealed class Enumerator2<T1> : IEnumerator<T1>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private T1[] array;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int position = 0;

		public Enumerator2(T1[] array)
		{
			this.array = array;
			this.position = 0;
		}

		public bool MoveNext()
		{
			// Only reports whether cells remain; the position moves forward on each read of
			// Current, so each element is returned by one Current read.
			return position < array.Length;
		}
		public void ThrowReadOnly()
		{
			throw new NotSupportedException("Removal is not supported.");
		}
		public void Reset()
		{
		}
		public T1 Current
		{
			get
			{
				if (position >= array.Length)
					throw new ArgumentNullException(position.ToString(CultureInfo.CurrentCulture));
				return array[position++];
			}
		}
		public void Dispose()
		{
		}

		#region IEnumerator Members

		object IEnumerator.Current
		{
			get { return Current; }
		}

		#endregion
	}
}
