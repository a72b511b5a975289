using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Tables;
using GemBox.Spreadsheet.Vba;
using GemBox.Spreadsheet.CalculationEngine;


internal sealed class ReadContext
{
	private int index;

	private UIntHashTable owner;

	private int firstRow;

	private int firstColumn;

	private int lastRow;

	private IMemoryOwner<uint> buffer;

	private int count;

	private PixelBufferState[] cellRecords;

	private Pixel2[] styleRecords;

	public int GetIndex()
	{
		return index;
	}

	public void SetIndex(int value)
	{
		index = value;
	}

	public UIntHashTable GetOwner()
	{
		return owner;
	}

	public void SetOwner(UIntHashTable value)
	{
		owner = value;
	}

	public int GetFirstRow()
	{
		return firstRow;
	}

	public void SetFirstRow(int value)
	{
		firstRow = value;
	}

	public int GetFirstColumn()
	{
		return firstColumn;
	}

	public void SetFirstColumn(int value)
	{
		firstColumn = value;
	}

	public int GetLastRow()
	{
		return lastRow;
	}

	public void SetLastRow(int value)
	{
		lastRow = value;
	}

	public IMemoryOwner<uint> GetBuffer()
	{
		return buffer;
	}

	public void SetBuffer(IMemoryOwner<uint> value)
	{
		buffer = value;
	}

	public int GetCount()
	{
		return count;
	}

	public void SetCount(int value)
	{
		count = value;
	}

	public PixelBufferState[] GetCellRecords()
	{
		return cellRecords;
	}

	public void SetCellRecords(PixelBufferState[] value)
	{
		cellRecords = value;
	}

	public Pixel2[] GetStyleRecords()
	{
		return styleRecords;
	}

	public void SetStyleRecords(Pixel2[] value)
	{
		styleRecords = value;
	}
}
