/*
 * Wraps an action dictionary (cfkz) for a submit-form action. The URL is stored under TypeKey, and
 * an integer of SubmitFlags is stored under FlagsKey. The submit format is not stored on its own:
 * it is read from, and written to, three of those flag bits. Instances come from Create, which
 * builds a new dictionary, or from the factory registered in the static constructor, which wraps
 * an existing one. The field list wrapper is made once and then reused.
 */
using System;

namespace GemBox.Spreadsheet.Pdf;

internal sealed class SubmitFormAction : Node2
{
	/// <summary>
	/// Despite its name, this entry holds the URL string read by GetUrl and written by SetUrl.
	/// </summary>
	internal static readonly ValueDescriptor TypeKey = new ValueDescriptor(StringTable.GetLabel(-535600478), ObjectType.String, 460, PdfVersion.PDF_1_0, PdfRequirement.Required);

	/// <summary>
	/// Optional. When it is absent, ReadFlags returns None.
	/// </summary>
	internal static readonly ValueDescriptor FlagsKey = new ValueDescriptor(StringTable.GetLabel(-535440696), ObjectType.Number, 460, PdfVersion.PDF_1_0, PdfRequirement.Optional);

	private FieldListWrapper fieldList;

	private SubmitFormAction(PdfDictionary2 dictionary)
		: base(dictionary)
	{
	}

	static SubmitFormAction()
	{
		// The constructor is private, so besides Create this registered factory is the only way to
		// wrap an existing dictionary.
		ObjectCollectionBase.RegisterHelper(ControlFactories.shx<SubmitFormAction>((PdfDictionary2 dictionary) => new SubmitFormAction(dictionary)));
	}

	internal static SubmitFormAction Create()
	{
		// Node2.cflb supplies the new dictionary. The action type must be written before the
		// object is returned.
		SubmitFormAction action = new SubmitFormAction(Node2.cflb());
		action.InitializeActionType();
		return action;
	}

	internal override void InitializeActionType()
	{
		cflc(ActionKind.SubmitForm);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ActionKind ActionType()
	{
		return ActionKind.SubmitForm;
	}

	public string GetUrl()
	{
		return PdfEntry.tlu(cfkz.aray(TypeKey));
	}

	public void SetUrl(string url)
	{
		cfkz.araz(TypeKey, PdfEntry.tkt(url).__nb4b082ff8199f92e98f18009().czfz(false));
	}

	public SubmitFormat GetSubmitFormat()
	{
		// The first flag found wins: SubmitPDF, then XFDF, then ExportFormat for HTML, and
		// otherwise FDF. If both XFDF and ExportFormat are set, the result is XFDF.
		if (HasSubmitFlag(SubmitFlags.SubmitPDF))
		{
			return SubmitFormat.PDF;
		}
		if (HasSubmitFlag(SubmitFlags.XFDF))
		{
			return SubmitFormat.XFDF;
		}
		if (HasSubmitFlag(SubmitFlags.ExportFormat))
		{
			return SubmitFormat.HTML;
		}
		return SubmitFormat.FDF;
	}

	public void SetSubmitFormat(SubmitFormat format)
	{
		// Nothing is written when the format already matches. Otherwise exactly one of the three
		// flags ends up set, or none for FDF. Each SetSubmitFlag call reads and rewrites the flags
		// entry.
		if (format != GetSubmitFormat())
		{
			switch (format)
			{
			case SubmitFormat.PDF:
				SetSubmitFlag(SubmitFlags.SubmitPDF, value: true);
				SetSubmitFlag(SubmitFlags.XFDF, value: false);
				SetSubmitFlag(SubmitFlags.ExportFormat, value: false);
				break;
			case SubmitFormat.XFDF:
				SetSubmitFlag(SubmitFlags.SubmitPDF, value: false);
				SetSubmitFlag(SubmitFlags.XFDF, value: true);
				SetSubmitFlag(SubmitFlags.ExportFormat, value: false);
				break;
			case SubmitFormat.HTML:
				SetSubmitFlag(SubmitFlags.SubmitPDF, value: false);
				SetSubmitFlag(SubmitFlags.XFDF, value: false);
				SetSubmitFlag(SubmitFlags.ExportFormat, value: true);
				break;
			case SubmitFormat.FDF:
				SetSubmitFlag(SubmitFlags.SubmitPDF, value: false);
				SetSubmitFlag(SubmitFlags.XFDF, value: false);
				SetSubmitFlag(SubmitFlags.ExportFormat, value: false);
				break;
			}
		}
	}

	public FieldListWrapper GetFieldList()
	{
		// Created on first request over the same dictionary, then reused.
		if (fieldList == null)
		{
			fieldList = new FieldListWrapper(cfkz);
		}
		return fieldList;
	}

	public bool IncludesNoValueFields()
	{
		return HasSubmitFlag(SubmitFlags.IncludeNoValueFields);
	}

	public void SetIncludesNoValueFields(bool value)
	{
		// Skips the dictionary write when the value is unchanged.
		if (IncludesNoValueFields() != value)
		{
			SetSubmitFlag(SubmitFlags.IncludeNoValueFields, value);
		}
	}

	private bool HasSubmitFlag(SubmitFlags flag)
	{
		return EnumHelper.HasFlag((int)ReadFlags(cfkz), (int)flag);
	}

	private void SetSubmitFlag(SubmitFlags flag, bool value)
	{
		WriteFlags(cfkz, (SubmitFlags)EnumHelper.SetFlag((int)ReadFlags(cfkz), (int)flag, value));
	}

	internal static SubmitFlags ReadFlags(PdfDictionary2 dictionary)
	{
		CachedNumber number = (CachedNumber)dictionary.aray(FlagsKey);
		if (number == null)
		{
			return SubmitFlags.None;
		}
		// The stored number is taken as an integer and cast to SubmitFlags without any check.
		return (SubmitFlags)number.GetInt();
	}

	internal static void WriteFlags(PdfDictionary2 dictionary, SubmitFlags flags)
	{
		// When no flags are set, null is passed instead of the number 0.
		dictionary.araz(FlagsKey, (int)flags == 0 ? null : CachedNumber.ValueOf((int)flags));
	}

}
