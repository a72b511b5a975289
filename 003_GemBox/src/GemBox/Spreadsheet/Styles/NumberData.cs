/*
 * A number format held either as a built-in format id or as a custom format code. Setting one
 * through its property clears the other, so the last one written is the one that is used.
 * NumberFormat turns an id into a code for the current culture and, when written, stores a code
 * that has an implied id as that id. When nothing is found, "General" is returned.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Spreadsheet.Styles;

internal sealed class NumberData : FormatData<NumberData>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int? formatId;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string? formatCode;

	public NumberData()
    {
    }

	private NumberData(NumberData source)
	{
		this.formatId = source.formatId;
		this.formatCode = source.formatCode;
	}

	public int? FormatId
	{
		get => this.formatId;
		set
		{
			this.SetValue(ref this.formatId, value);
			// Invalidate formatCode property.
			this.formatCode = null;
		}
	}

	public string? FormatCode
	{
		get => this.formatCode;
		set
		{
			this.SetValue(ref this.formatCode, value);
			// Invalidate formatId property.
			this.formatId = null;
		}
	}

	public string NumberFormat
	{
		// If format id is set, use it.
		get
		{
			if (this.formatId != null)
			{
				// An id with no implied code for this culture falls back to "General".
				NumberFormatHelpers.TryGetImpliedFormatCode(this.formatId.Value, CultureInfo.CurrentCulture, out var formatCode);
				return formatCode ?? "General";
			}
			// Else use custom format.
			else
				return this.formatCode ?? "General";
		}
		set
		{
			int formatId;

			// A code that has an implied id is stored as the id, so a format written this way
			// equals one set through FormatId.
			if (NumberFormatHelpers.TryGetImpliedFormatId(value, CultureInfo.CurrentCulture, out formatId))
				this.FormatId = formatId;
			else
				this.FormatCode = value;
		}
	}

	/// <summary>
	/// Uses the custom code when no id is set, otherwise the implied local code for the id; the
	/// culture is passed on as given, even when it is null.
	/// </summary>
	public string? GetNumberFormatLocal(CultureInfo? culture)
	{
		if (this.formatId is null)
			return NumberFormatHelpers.GetFormatCodeLocal(this.formatCode!, culture);

		return NumberFormatHelpers.GetImpliedFormatCodeLocal(this.formatId.Value, culture);
	}

	public override NumberData Clone() => new NumberData(this);

	/// <summary>
	/// Both fields are compared as stored, so an id and the same format stored as a FormatCode are
	/// not equal.
	/// </summary>
	protected override bool StructuralEquals(NumberData other)
	{
		return this.formatId == other.formatId &&
			this.formatCode == other.formatCode;
	}

	protected override void AddHashCodes(ref HashCode hashCode)
	{
		hashCode.Add(this.formatId.GetHashCode());
		hashCode.Add(this.formatCode is not null ? this.formatCode.GetHashCode() : 0);
	}

	public override string ToString()
	{
		return RuntimeHelper.ToString(new object?[]
		{
			"FormatId", this.formatId,
			"FormatCode", this.formatCode,
			"NumberFormat", this.NumberFormat,
			"NumberFormatLocal", this.GetNumberFormatLocal(null)
		});
	}
}
