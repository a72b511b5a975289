/*
 * Assigns footnote and endnote marks. It keeps a separate counter and NoteSettings for each note
 * type, and it formats the counter with that type's NumberStyle unless the note carries a custom
 * mark. Every assigned mark is stored twice: as a note-to-mark pair and as a note, number, mark
 * tuple.
 */
using GemBox.Document;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal sealed partial class NoteNumbering2
{
	/// <summary>
	/// Next footnote number to hand out; it defaults to 0 and is read before it is incremented.
	/// </summary>
	private int footnoteCounter;

	private int endnoteCounter;

	private NoteSettings footnoteSettings;

	private NoteSettings endnoteSettings;

	/// <summary>
	/// Last mark assigned, whether custom or formatted; AssignMark returns it.
	/// </summary>
	private string currentMark;

	public NoteNumbering2()
	{
		this.besq = new List<NoteRefField>();
		this.besr = new List<Tuple<Note, int, string>>();
		this.bess = new List<Tuple<Note, int, string>>();
	}

	public int GetFootnoteCounter()
	{
		return this.footnoteCounter;
	}

	public void SetFootnoteCounter(int value)
	{
		this.footnoteCounter = value;
	}

	public int GetEndnoteCounter()
	{
		return this.endnoteCounter;
	}

	public void SetEndnoteCounter(int value)
	{
		this.endnoteCounter = value;
	}

	public NoteSettings GetFootnoteSettings()
	{
		return this.footnoteSettings;
	}

	public void SetFootnoteSettings(NoteSettings value)
	{
		this.footnoteSettings = value;
	}

	public NoteSettings GetEndnoteSettings()
	{
		return this.endnoteSettings;
	}

	public void SetEndnoteSettings(NoteSettings value)
	{
		this.endnoteSettings = value;
	}

	public string GetCurrentMark()
	{
		return this.currentMark;
	}

	public void SetCurrentMark(string value)
	{
		this.currentMark = value;
	}

	/// <summary>
	/// Checks the list without creating it, unlike FootnoteMarks.
	/// </summary>
	public bool HasFootnoteMarks()
	{
		return this.besj != null && this.besj.Count > 0;
	}

	public bool HasEndnoteMarks()
	{
		return this.besk != null && this.besk.Count > 0;
	}

	/// <summary>
	/// Created on first access and cached, so callers can add to it directly.
	/// </summary>
	public List<KeyValuePair<Note, string>> FootnoteMarks
	{
		get
		{
			List<KeyValuePair<Note, string>> result;
			if ((result = this.besj) == null)
			{
				result = (this.besj = new List<KeyValuePair<Note, string>>());
			}
			return result;
		}
	}

	public List<KeyValuePair<Note, string>> EndnoteMarks
	{
		get
		{
			List<KeyValuePair<Note, string>> result;
			if ((result = this.besk) == null)
			{
				result = (this.besk = new List<KeyValuePair<Note, string>>());
			}
			return result;
		}
	}

	public IList<NoteRefField> GetNoteReferences()
	{
		return this.besq;
	}

	public List<Tuple<Note, int, string>> GetFootnoteTuples()
	{
		return this.besr;
	}

	public List<Tuple<Note, int, string>> GetEndnoteTuples()
	{
		return this.bess;
	}

	public string AssignMark(Note note)
	{
		// Captured before the increment below. Example: a footnote counter of 4 formats number 4
		// and leaves the counter at 5.
		int num = note.NoteType == NoteType.Footnote ? GetFootnoteCounter() : GetEndnoteCounter();
		// A custom mark neither consumes a number nor reads NoteSettings, but the current counter
		// value is still stored in the tuple.
		if (!string.IsNullOrEmpty(note.CustomMark))
		{
			SetCurrentMark(note.CustomMark);
		}
		else
		{
			NoteSettings noteSettings;
			switch (note.NoteType)
			{
			case NoteType.Footnote:
				int num3 = GetFootnoteCounter();
				SetFootnoteCounter(num3 + 1);
				// Settings for the note's type must be set before a formatted mark is requested,
				// because NumberStyle is read from them next.
				noteSettings = this.GetFootnoteSettings();
				break;
			case NoteType.Endnote:
				int num4 = GetEndnoteCounter();
				SetEndnoteCounter(num4 + 1);
				noteSettings = this.GetEndnoteSettings();
				break;
			default:
				throw new ArgumentException("Only footnote and endnote types are supported.", "NoteType");
			}
			// An unlisted style throws NotSupportedException after the counter has already
			// advanced.
			switch (noteSettings.NumberStyle)
			{
			case NumberStyle.Decimal:
				SetCurrentMark(NumeralFormatter.FormatInteger(num, null));
				break;
			case NumberStyle.DecimalZero:
				SetCurrentMark(NumeralFormatter.FormatWithDefault(num, null));
				break;
			case NumberStyle.LowerLetter:
				SetCurrentMark(NumeralFormatter.ToAlphabetic(num, false));
				break;
			case NumberStyle.UpperLetter:
				SetCurrentMark(NumeralFormatter.ToAlphabetic(num, true));
				break;
			case NumberStyle.LowerRoman:
				SetCurrentMark(NumeralFormatter.ToRoman(num));
				break;
			case NumberStyle.UpperRoman:
				SetCurrentMark(NumeralFormatter.ToRoman(num).ToUpperInvariant());
				break;
			case NumberStyle.Chicago:
				SetCurrentMark(NumeralFormatter.ToSymbolic(num));
				break;
			default:
				throw new NotSupportedException("NumberStyle " + noteSettings.NumberStyle.ToString() + " is not supported.");
			}
		}
		// Only reachable for other note types when a custom mark is used; such notes are stored in
		// neither list.
		switch (note.NoteType)
		{
		case NoteType.Footnote:
			this.FootnoteMarks.Add(new KeyValuePair<Note, string>(note, this.GetCurrentMark()));
			this.GetFootnoteTuples().Add(new Tuple<Note, int, string>(note, num, this.GetCurrentMark()));
			break;
		case NoteType.Endnote:
			this.EndnoteMarks.Add(new KeyValuePair<Note, string>(note, this.GetCurrentMark()));
			this.GetEndnoteTuples().Add(new Tuple<Note, int, string>(note, num, this.GetCurrentMark()));
			break;
		}
		return this.GetCurrentMark();
	}
}
