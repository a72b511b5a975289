/*
 * Stores a fixed set of descriptive fields (title, description, category, source and two flags)
 * and two open-ended key maps, one holding strings and one holding arbitrary objects. The lookup
 * helpers try a string key first and then fall back to a list of object keys, converting whatever
 * they find. The MetadataBase enumeration members return the same live dictionaries, so anything
 * added through the getters also shows up there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class MetadataContainer : MetadataBase
{
    public MetadataContainer()
    {
    }

	public string Title
	{
		get
		{
			return this.title;
		}
		set
		{
			this.title = value;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetDescription()
	{
		return this.description;
	}

	public void SetDescription(string a)
	{
		this.description = a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetCategory()
	{
		return this.category;
	}

	public void SetCategory(string a)
	{
		this.category = a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetSource()
	{
		return this.source;
	}

	public void SetSource(string a)
	{
		this.source = a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsVisible()
	{
		return this.visible;
	}

	public void SetVisible(bool a)
	{
		this.visible = a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLocked()
	{
		return this.locked;
	}

	public void SetLocked(bool a)
	{
		this.locked = a;
	}

	/// <summary>
	/// Returns the live dictionary, so callers add and remove entries directly; the field is
	/// readonly and never replaced.
	/// </summary>
	public Dictionary<string, string> GetStringProperties()
	{
		return this.stringProperties;
	}

	public Dictionary<string, object> GetObjectProperties()
	{
		return this.objectProperties;
	}

	/// <summary>
	/// The string map wins over the object map. Fallback keys in b are tried in order, and the
	/// first hit is converted with invariant culture, so 1.5 becomes "1.5". A null a skips straight
	/// to the fallbacks.
	/// </summary>
	public string GetStringValue(string a, params string[] b)
	{
		string text;
		if (a != null && this.GetStringProperties().TryGetValue(a, out text))
		{
			return text;
		}
		if (b != null)
		{
			foreach (string text2 in b)
			{
				object obj;
				if (this.GetObjectProperties().TryGetValue(text2, out obj))
				{
					return Convert.ToString(obj, CultureInfo.InvariantCulture);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// A string entry that is present but does not parse falls through to the fallbacks, and text
	/// with no zone is read as UTC. Fallback objects count only when they are boxed DateTime
	/// values, so a string stored under those keys is skipped.
	/// </summary>
	public DateTime? GetDateTimeValue(string a, params string[] b)
	{
		object obj;
		DateTime dateTime;
		string text;
		DateTime dateTime2;

		if (a != null && this.GetStringProperties().TryGetValue(a, out text) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dateTime2))
		{
			return new DateTime?(dateTime2);
		}
		if (b != null)
		{
			foreach (string text2 in b)
			{
				if (this.GetObjectProperties().TryGetValue(text2, out obj) && obj is DateTime)
				{
					dateTime = (DateTime)obj;
					return new DateTime?(dateTime);
				}
			}
		}
		return null;
	}

	IEnumerable<KeyValuePair<string, string>> MetadataBase.GetStringEntries()
	{
		return this.GetStringProperties();
	}

	IEnumerable<KeyValuePair<string, object>> MetadataBase.GetObjectEntries()
	{
		return this.GetObjectProperties();
	}

	private string title;

	private string description;

	private string category;

	private string source;

	private bool visible;

	private bool locked;

	private readonly Dictionary<string, string> stringProperties = new Dictionary<string, string>();

	private readonly Dictionary<string, object> objectProperties = new Dictionary<string, object>();
}
