/*
 * Writes up to two optional groups of XML elements as the content of a manifest entry. The
 * constructor stores five optional values and registers WriteContent as the callback of the
 * entry's single relation. The first element carries the identifier, name, base64-encoded data and
 * one fixed child; the second carries the view and type values. Each element is written only when
 * at least one of its values is non-null, and IsEmpty holds when neither is.
 */
using System;
using System.Xml;

internal sealed class XmlPartWriter : IXmlSerializable
{
	public XmlPartWriter( string identifier, string name, byte[] data, string viewValue, string typeValue )
	{
		this.identifier = identifier;
		this.name = name;
		this.data = data;
		this.viewValue = viewValue;
		this.typeValue = typeValue;

		entry = new ManifestEntry( ResourceStrings.GetString( -1865083011 ) );
		entry.GetRelations().Add( new XmlPartEntry( ResourceStrings.GetString( -1865083032 ), ResourceStrings.GetString( -1865308311 ), WriteContent ) );
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsEmpty()
	{
		return !HasPrimaryData() && !HasSecondaryData();
	}

	/// <summary>
	/// Returns the manifest entry's element name; this method, GetHash and ToBytes report on the
	/// entry, not on the five stored values.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string GetXmlText()
	{
		return entry.ElementName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetHash()
	{
		return entry.DisplayName();
	}

	public byte[] ToBytes( string a )
	{
		return entry.ComputeDigest( a );
	}

	public void WriteXml( XmlWriter a )
	{
		entry.WriteTo( a );
	}

	public void WriteContent( XmlWriter a )
	{
		if( HasPrimaryData() ) WritePrimaryElement( a );
		if( HasSecondaryData() ) WriteSecondaryElement( a );
	}

	private void WritePrimaryElement( XmlWriter a )
	{
		// Both elements use the same namespace argument; null values are left out rather than
		// written empty.
		a.WriteStartElement( ResourceStrings.GetString( -1865083072 ), ResourceStrings.GetString( -1865082950 ) );
		if( identifier != null ) XmlWriterExtensions.WriteElement( a, ResourceStrings.GetString( -1865082892 ), identifier );
		if( name != null ) XmlWriterExtensions.WriteElement( a, ResourceStrings.GetString( -1865082900 ), name );
		// Only null is skipped, so an empty array still produces an element with empty base64
		// text.
		if( data != null ) XmlWriterExtensions.WriteElement( a, ResourceStrings.GetString( -1865082920 ), Convert.ToBase64String( data ) );
		// This child is always written with a fixed value, so the primary element is never empty
		// once written.
		XmlWriterExtensions.WriteElement( a, ResourceStrings.GetString( -1865083341 ), ResourceStrings.GetString( -1865220809 ) );
		a.WriteEndElement();
	}

	private void WriteSecondaryElement( XmlWriter a )
	{
		a.WriteStartElement( ResourceStrings.GetString( -1865083345 ), ResourceStrings.GetString( -1865082950 ) );
		if( viewValue != null ) XmlWriterExtensions.WriteElement( a, ResourceStrings.GetString( -1865083367 ), viewValue );
		if( typeValue != null ) XmlWriterExtensions.WriteElement( a, ResourceStrings.GetString( -1865083382 ), typeValue );
		a.WriteEndElement();
	}

	private bool HasPrimaryData()
	{
		return identifier != null || name != null || data != null;
	}

	private bool HasSecondaryData()
	{
		return viewValue != null || typeValue != null;
	}

	/// <summary>
	/// Built in the constructor; its relation holds WriteContent, which ties the entry's output to
	/// this object's fields.
	/// </summary>
	private ManifestEntry entry;
	private readonly string identifier;
	private readonly string name;
	private readonly byte[] data;
	private readonly string viewValue;
	private readonly string typeValue;
}
