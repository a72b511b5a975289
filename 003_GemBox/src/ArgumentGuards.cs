/*
 * Throws ArgumentException when the name is null and kind is 0 or 1; any other kind returns
 * without checking the name.
 */
using System;

internal static class ArgumentGuards
{
	public static void RequireNonNullName(int kind, string name)
	{
		switch(kind)
		{
			case 0:
				if(name == null)
					throw new ArgumentException(StringTable.GetLabel(-535816109));
				break;
			case 1:
				if(name == null)
					throw new ArgumentException(StringTable.GetLabel(-535816109));
				break;
		}
	}
}
