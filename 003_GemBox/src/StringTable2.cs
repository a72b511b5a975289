/*
 * Maps each lcid to one string in a Hashtable. Setting an lcid again replaces its string, and
 * unknown lcids read as null.
 */
using System.Collections;

internal sealed class StringTable2
{
	private Hashtable ht;
	public StringTable2()
	{
		ht= new Hashtable(5);
	}

	public void SetString( string strChars,int lcid )
	{
		ht[lcid]=strChars;
	}

	public string GetString( int lcid )
	{
		return (string)ht[lcid];
	}
}
