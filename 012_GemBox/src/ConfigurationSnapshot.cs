/*
 * Holds a mutable set of settings (a flag, three texts, a zoom factor, a size, an offset, an entry
 * array and an integer-to-byte lookup) behind plain getters and setters that do no checking. All
 * state lives in these fields, so callers may read or replace any of it in any order.
 */
using System;
using System.Collections.Generic;

internal sealed class ConfigurationSnapshot
{
	private Boolean active;
	private String? title;
	private String? label;
	private String? description;
	private Double zoom;
	private Int32 width;
	private Int32 height;
	private Int32 offsetX;
	private Int32 offsetY;
	/// <summary>
	/// Starts as an empty array, so readers get zero entries rather than null before anything is
	/// assigned.
	/// </summary>
	private EntryRecord[] entries = Array.Empty<EntryRecord>();
	/// <summary>
	/// The setter stores the caller's dictionary itself, so later changes made through either
	/// reference are seen by both.
	/// </summary>
	private Dictionary<Int32, Byte> lookup = new Dictionary<Int32, Byte>();

	public Boolean GetActive() => active;
	public void SetActive(Boolean value) => active = value;

	public String? GetTitle() => title;
	public void SetTitle(String? value) => title = value;

	public String? GetLabel() => label;
	public void SetLabel(String? value) => label = value;

	public String? GetDescription() => description;
	public void SetDescription(String? value) => description = value;

	public Double GetZoom() => zoom;
	public void SetZoom(Double value) => zoom = value;

	public Int32 GetWidth() => width;
	public void SetWidth(Int32 value) => width = value;

	public Int32 GetHeight() => height;
	public void SetHeight(Int32 value) => height = value;

	public Int32 GetOffsetX() => offsetX;
	public void SetOffsetX(Int32 value) => offsetX = value;

	public Int32 GetOffsetY() => offsetY;
	public void SetOffsetY(Int32 value) => offsetY = value;

	public EntryRecord[] Entries
	{
		get => entries;
		set => entries = value;
	}

	public Dictionary<Int32, Byte> Lookup
	{
		get => lookup;
		set => lookup = value;
	}
}
