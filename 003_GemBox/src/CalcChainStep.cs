/*
 * Runs one record step after the base step: it reads a 16-bit flag word, reads four more shorts
 * when one decoded flag is zero, may grow the workbook record's formula, then builds a Formula2.
 * It merges that Formula2 into the workbook record's formula when isTable is set, or adds it as a
 * new segment otherwise. A lastColumn above 1 ends the step before any Formula2 is built.
 */
using System;

internal sealed class CalcChainStep : TestBase
{
	private bool isTable;

	private int lastColumn;

	private int[] columns;

	private FlagDecoder flags = new FlagDecoder();

	public CalcChainStep(RecordParser2 reader, bool isTable, int[] cols, int lastCol)
		: base(reader)
	{
		this.isTable = isTable;
		columns = cols;
		lastColumn = lastCol;
	}

	public override void Execute()
	{
		if (RecordParser2.ckag)
		{
			Console.WriteLine(StringTable.GetLabel(-535570883));
		}
		base.Execute();
		ReadFlags();
		short[] array = new short[2];
		short[] array2 = new short[2];
		int num = flags.GetBit(StringTable.GetLabel(-535570933));
		if (num == 0)
		{
			// The reads alternate between the two arrays: array[0], array2[0], then array[1],
			// array2[1].
			array[0] = aakm();
			array2[0] = aakm();
			array[1] = aakm();
			array2[1] = aakm();
		}
		if (lastColumn == 0 || isTable)
		{
			dvs dvs2 = aakl.FindWorkbookRecord(aakh.aenb());
			Formula2 formula = dvs2.arye();
			if (dvs2.aryf() == -1 && ocx + ocv > formula.ckqu())
			{
				formula.ckqz(ocx + ocv, dvs2.aryd().GetBit(bco.zkg));
			}
		}
		if (lastColumn > 1)
		{
			if (RecordParser2.ckag)
			{
				Console.WriteLine(StringTable.GetLabel(-535570865));
			}
			return;
		}
		// A lastColumn of 1 uses the segment at columns[0]; a lastColumn of 0 uses the part of the
		// workbook record's formula picked out by ocw, ocx, ocu and ocv.
		Formula2 source = ((lastColumn != 1) ? aakl.FindWorkbookRecord(aakh.aenb()).arye().ckqw(ocw, ocx, ocu, ocv) : aakl.FindSegment(columns[0]));
		aakj.awir(num, null);
		aakj.awis();
		bool flag = flags.GetBit(StringTable.GetLabel(-535571631)) != 0;
		Formula2 formula2 = new Formula2(ocu, ocv, aakj, aaki, aakk);
		formula2.ckqn(num, flag, source, 0L, 0L, array, array2);
		if (isTable)
		{
			Formula2 target = aakl.FindWorkbookRecord(aakh.aenb()).arye();
			int num3 = ocy.GetBit(BitPatternState.azal);
			target.ckqr(formula2, ocw, ocx, num3);
		}
		else
		{
			formula2.ckra(aakn().aemw());
			aakl.AddSegment(formula2);
		}
	}

	private void ReadFlags()
	{
		short value = aakl.ReadShort();
		flags.Decode(value);
		if (RecordParser2.ckag)
		{
			Console.WriteLine(StringTable.GetLabel(-535571809) + value.ToString());
		}
	}

	public FlagDecoder GetCalcState()
	{
		return flags;
	}
}
