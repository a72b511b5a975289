/*
 * Maps each non-default StandardFont value, keyed by its EnumHelper name, so TryGetByName can turn
 * a name into its enum member.
 */
using System;
using System.Collections.Generic;
using System.Linq;

static class ActionTypeNames
{
	/// <summary>
	/// Built once when the type is initialized. The default string comparer makes lookups
	/// case-sensitive, and two members with the same name would make ToDictionary throw.
	/// </summary>
	private static readonly Dictionary<string, StandardFont> parser =
		Enum.GetValues(typeof(StandardFont))
			.Cast<StandardFont>()
			.Where(font => font != default)
			.ToDictionary(font => EnumHelper.GetName(font).ToString());

	public static bool TryGetByName(string value, out StandardFont font) =>
		parser.TryGetValue(value, out font);
}
