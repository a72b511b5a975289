/*
 * Holds a header value made of a main jeu item plus optional encoding, label, title and author
 * parameters. Each part lives in its own node that is registered in the base class History.
 * Setters go through UpdateFormattedField, passing a resource-string parameter name, an optional
 * formatter, the value and the backing field by reference so the base can assign it. Getters
 * return null while a node is absent. The Replace methods install ready-built nodes directly.
 */
#region Using Directives

using System.Diagnostics.CodeAnalysis;

#endregion

internal sealed class ContentTypeHeaderValue : EditableTextBase
{
	#region Constructors

	/// <summary>
	/// With this constructor every node field starts null, so the Replace methods or setters must
	/// supply them.
	/// </summary>
	public ContentTypeHeaderValue(AddressHeader accessor) : base(true, accessor) { }

	#endregion

	#region Private Fields & Constants

	private SizedNode<jeu> lookupType;
	private ParameterValue<System.Text.Encoding> selectedEncoding;
	private ParameterValue<string> fontFamily;
	private ParameterValue<string> fontName;
	private ParameterValue<string> fontFullName;

	#endregion

	#region Constructors

	/// <summary>
	/// Wraps the item and adds it to History before SetItem can call SetTypedValue on it.
	/// </summary>
	public ContentTypeHeaderValue(jeu lookupType) : base(true, null)
	{
		this.lookupType = new SizedNode<jeu>(lookupType);
		History.Add(this.lookupType);
	}
	#endregion

	#region Public Members

	public jeu GetItem()
	{
		return lookupType.GetValue();
	}

	public void SetItem(jeu value)
	{
		SetTypedValue(lookupType, value);
	}

	public System.Text.Encoding GetEncoding()
	{
		return selectedEncoding == null
			? null
			: selectedEncoding.GetValue();
	}

	/// <summary>
	/// Null is allowed here. PasswordGenerator.GetEncodingName supplies the text form of the
	/// encoding.
	/// </summary>
	public void SetEncoding([AllowNull] System.Text.Encoding value)
	{
		UpdateFormattedField(
			ResourceStrings.GetString(-1865264558),
			PasswordGenerator.GetEncodingName,
			value,
			ref selectedEncoding);
	}

	/// <summary>
	/// This getter and SetLabel are backed by fontFamily, despite the field's name.
	/// </summary>
	public string GetLabel()
	{
		return fontFamily == null
			? null
			: fontFamily.GetValue();
	}

	public void SetLabel(string value)
	{
		// An empty string becomes null, so "" and null are handled alike. A non-empty value is
		// formatted by CreateFixedString.
		UpdateFormattedField(
			ResourceStrings.GetString(-1865053103),
			CreateFixedString,
			string.IsNullOrEmpty(value) ? null : value,
			ref fontFamily);
	}

	public string Title
	{
		get
		{
			return fontName == null
				? null
				: fontName.GetValue();
		}

		set
		{
			// Title and Author pass no formatter, unlike the label and encoding setters.
			UpdateFormattedField(
				ResourceStrings.GetString(-1865257806),
				null,
				string.IsNullOrEmpty(value) ? null : value,
				ref fontName);
		}
	}

	public string Author
	{
		get
		{
			return fontFullName == null
				? null
				: fontFullName.GetValue();
		}

		set
		{
			UpdateFormattedField(
				ResourceStrings.GetString(-1865053118),
				null,
				string.IsNullOrEmpty(value) ? null : value,
				ref fontFullName);
		}
	}

	#endregion

	#region Non-Public Members

	/// <summary>
	/// Encodes the label as an Atom token through HeaderCodec2.
	/// </summary>
	private static string CreateFixedString(string value)
	{
		return HeaderCodec2.EncodeToken(value, TokenKind.Atom, true);
	}

	#endregion
	#region Ensure

	public void ReplaceCollection(SizedNode<jeu> primaryChildValue)
	{
		this.lookupType = primaryChildValue;
		// Unlike the other Replace methods, this one registers the node through bkyi with the
		// result of bkyd rather than through Add.
		History.bkyi(History.bkyd(), primaryChildValue);
	}

	public void ReplaceEncoding(ParameterValue<System.Text.Encoding> propertyValue)
	{
		this.selectedEncoding = propertyValue;
		History.Add(propertyValue);
	}

	public void ReplaceLabel(ParameterValue<string> propertyValue)
	{
		this.fontFamily = propertyValue;
		History.Add(propertyValue);
	}

	public void ReplaceTitle(ParameterValue<string> propertyValue)
	{
		this.fontName = propertyValue;
		History.Add(propertyValue);
	}

	public void ReplaceAuthor(ParameterValue<string> propertyValue)
	{
		this.fontFullName = propertyValue;
		History.Add(propertyValue);
	}
	#endregion
}
