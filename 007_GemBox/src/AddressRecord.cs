/*
 * Holds one email address and its display name as plain settable strings, mapped to the JSON keys
 * "address" and "name".
 */
using GemBox.Email;
using System.Text.Json.Serialization;

internal sealed class AddressRecord
{
	private string address;

	private string name;

	[JsonPropertyName("address")]
	public string Address
	{
		get
		{
			return address;
		}
		set
		{
			address = value;
		}
	}

	[JsonPropertyName("name")]
	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}
}
