/*
 * Holds two name/value string pairs and moves them to and from a binary stream, each pair preceded
 * by an Int32 length. BindStyle reads both pairs in the same order that UnbindStyle writes them.
 */
using System;
using System.Text;

internal sealed class TwoStringRecord : IBrushTarget
{
	private string firstName;
	private string firstValue;
	private string secondName;
	private string secondValue;

	public TwoStringRecord()
	{ }

	public string GetFirstName() => firstName;

	public void SetFirstName(string value) => firstName = value;

	public string GetFirstValue() => firstValue;

	public void SetFirstValue(string value) => firstValue = value;

	public string GetSecondName() => secondName;

	public void SetSecondName(string value) => secondName = value;

	public string GetSecondValue() => secondValue;

	public void SetSecondValue(string value) => secondValue = value;

	public void BindStyle(Reader reader)
	{
		#region Read

		int firstLength = reader.ReadInt32();
		SetFirstName(reader.cghj(null));
		// The value's character count is (length minus name length) / 2. Integer division drops
		// the +1 that UnbindStyle adds: a name of 2 and a value of 3 write 2 + 6 + 1 = 9, which
		// reads back as (9 - 2) / 2 = 3.
		SetFirstValue(reader.cghh((uint)((firstLength - GetFirstName().Length) / 2), Encoding.Unicode, 2));
		int secondLength = reader.ReadInt32();
		SetSecondName(reader.cghj(null));
		SetSecondValue(reader.cghh((uint)((secondLength - GetSecondName().Length) / 2), Encoding.Unicode, 2));
		#endregion
	}

	public void UnbindStyle(BinaryStringWriter writer)
	{
		// All four strings are checked before anything is written, so a null string throws before
		// any output.
		if (GetFirstName() == null || GetFirstValue() == null ||
			GetSecondName() == null || GetSecondValue() == null)
			throw new NullReferenceException();

		#region Write

		// The value length is doubled for two bytes per UTF-16 character, matching the
		// Encoding.Unicode read in BindStyle.
		writer.Write(GetFirstName().Length + (GetFirstValue().Length * 2) + 1);
		writer.agrt(GetFirstName(), null, false, true, 1);
		writer.agrt(GetFirstValue(), null, false, false, 2);
		writer.Write(GetSecondName().Length + (GetSecondValue().Length * 2) + 1);
		writer.agrt(GetSecondName(), null, false, true, 1);
		writer.agrt(GetSecondValue(), null, false, false, 2);
		#endregion
	}
}
