/*
 * Abstract base that caches a subclass-built name, exposes a description, raises EncodingException
 * through Fail, and checks strings against one compiled regex loaded from resources.
 */
using System.Buffers;
using System.IO.Compression;
using System.Numerics;

using System.Text.RegularExpressions;

internal abstract class ValidatedText
{
	protected ValidatedText()
	{
		
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public string GetDescription()
	{
		
		return description;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public string GetName()
	{
		
		// Builds once and caches; a null BuildName result is recomputed on every call.
		return name ?? (name = BuildName());
	}
	
	protected void Fail(string exceptionMessage)
	{
		
		throw new EncodingException(exceptionMessage);
	}

	internal static bool IsValid(string src)
	{
		return pattern.IsMatch(src);
	}
	
	protected abstract string BuildName();
	
	protected string description = string.Empty;
	
	
	private string name;
	
	private static readonly Regex pattern = new Regex(ResourceStrings.GetString(-1865222110), RegexOptions.Compiled);
}
