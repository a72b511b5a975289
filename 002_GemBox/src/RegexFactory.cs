using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal static class RegexFactory
{
	public static Regex Create([Tag("Regex")] string pattern, RegexOptions options)
	{
		return new Regex(pattern, options);
	}
}
