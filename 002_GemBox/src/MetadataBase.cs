/*
 * Metadata text accessors with validity checks, plus helpers that format text and parse nullable
 * dates against lists of formats.
 */
using System;

internal interface MetadataBase
{
	string GetPrimaryText();
	string GetSecondaryText();
	string GetTertiaryText();
	bool IsEmpty();
	bool IsValid();
	string FormatText(string text, string[] formats);
	System.Nullable<DateTime> ParseDate(string text, string[] formats);
}
