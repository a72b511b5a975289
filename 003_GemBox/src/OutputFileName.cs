/*
 * Describes an output file: a required name, optional suffix, folder, extension, title, subtitle
 * and file-name pattern, plus function flags. The file-name methods start from the pattern,
 * optionally replace a StringTable placeholder in it with a given value, and optionally insert an
 * index before the extension. GetValue returns its first argument unchanged, so every getter
 * yields the raw field, including null.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

internal sealed class OutputFileName
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string suffix;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string folder;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string extension;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string title;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string subtitle;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string fileNamePattern;
	private FunctionFlags flags;

	public OutputFileName(string name, string suffix, string folder, string extension, string title, string subtitle, string fileNamePattern, FunctionFlags flags)
	{
		// Only the name is checked for null; every other argument may be null.
		this.name = name ?? throw new ArgumentNullException(StringTable.GetLabel(-535464373));
		this.suffix = suffix;
		this.folder = folder;
		this.extension = extension;
		this.title = title;
		this.subtitle = subtitle;
		this.fileNamePattern = fileNamePattern;
		SetFlags(flags);
	}

	public FunctionFlags GetFlags()
	{
		return flags;
	}

	private void SetFlags(FunctionFlags value)
	{
		flags = value;
	}

	public string GetName()
	{
		return name;
	}

	public string GetSuffix()
	{
		return GetValue(suffix, StringTable.GetLabel(-535464378));
	}

	public string GetFolder()
	{
		return GetValue(folder, StringTable.GetLabel(-535464343));
	}

	public string GetExtension()
	{
		return GetValue(extension, StringTable.GetLabel(-535463522));
	}

	public string GetTitle()
	{
		return GetValue(title, StringTable.GetLabel(-535463496));
	}

	public string GetSubtitle()
	{
		return GetValue(subtitle, StringTable.GetLabel(-535463509));
	}

	public string GetFullTitle()
	{
		string currentSubtitle = GetSubtitle();
		// A non-empty subtitle comes first, joined to the title by a StringTable separator. An
		// empty or null subtitle returns just the title.
		if (!string.IsNullOrEmpty(currentSubtitle))
			return currentSubtitle + StringTable.GetLabel(-535622782) + GetTitle();

		return GetTitle();
	}

	public bool IsUnique()
	{
		// True only when the Unique bit is set in flags, whatever other bits are also set.
		return (GetFlags() & FunctionFlags.Unique) != 0;
	}

	private string GetPattern()
	{
		return GetValue(fileNamePattern, StringTable.GetLabel(-535463474));
	}

	/// <summary>
	/// Replaces every occurrence of the placeholder in the pattern with value.
	/// </summary>
	private string ApplyName(string value)
	{
		return GetPattern().Replace(StringTable.GetLabel(-535463440), value);
	}

	/// <summary>
	/// Puts the index before the extension: "report.xlsx" with 3 gives "report3.xlsx", and "report"
	/// gives "report3". Only the last extension counts, so "data.tar.gz" gives "data.tar3.gz".
	/// </summary>
	private static string AppendIndex(string fileName, int index)
	{
		string fileExtension = Path.GetExtension(fileName);
		if (!string.IsNullOrEmpty(fileExtension))
			return fileName.Substring(0, fileName.Length - fileExtension.Length) + index.ToString() + fileExtension;

		return fileName + index.ToString();
	}

	/// <summary>
	/// Returns the pattern as stored, with no placeholder replaced.
	/// </summary>
	public string GetFileName()
	{
		return GetPattern();
	}

	public string GetIndexedFileName(int index)
	{
		return AppendIndex(GetPattern(), index);
	}

	public string GetNamedFileName(string value)
	{
		return ApplyName(value);
	}

	/// <summary>
	/// Replaces the placeholder first and then adds the index, so the index lands before whatever
	/// extension the result ends with.
	/// </summary>
	public string GetNamedIndexedFileName(string value, int index)
	{
		return AppendIndex(ApplyName(value), index);
	}

	private string GetValue(string value, string propertyName)
	{
		return value;
	}

	public override string ToString()
	{
		// Uses the raw fields and the invariant culture, so the text does not depend on the
		// current culture.
		return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535463449), name, suffix, folder, extension);
	}
}
