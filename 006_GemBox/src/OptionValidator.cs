/// <summary>
/// Parses the argument text of two style options into named OptionMap slots, applying them to the
/// ComputedStyle only when every token finds a slot.
/// </summary>
internal static class OptionValidator {
		/// <summary>
		/// A value handled by TryApplyInherited ends the call; otherwise function tokens, style
		/// keywords and width values each fill their own slot, and a refused slot or unrecognised
		/// word returns with nothing applied.
		/// </summary>
		public static void ValidateBlockArguments(string text, ComputedStyle style, ParseContext context) { var options = new OptionMap {
				{ ResourceStrings.GetString(-1865042546), null },
				{ ResourceStrings.GetString(-1865042458), null },
				{ ResourceStrings.GetString(-1865042466), null }
			}; if (ArgParser.TryApplyInherited(text, style, options.Keys, context)) return; var position = 0; while (ArgParser.SkipSeparators(text, ref position)) {
				if (ArgParser.TryReadFunction(text, ref position, out var token)) { if (!options.TrySet(ResourceStrings.GetString(-1865042466), token)) return; continue; }
				// Running out of words ends the loop normally, so the slots gathered so far are
				// still applied.
				if (!ArgParser.TryReadWord(text, ref position, out token, false)) break;
				if (ArgParser.IsStyleKeyword(token)) { if (!options.TrySet(ResourceStrings.GetString(-1865042546), token)) return; continue; }
				if (ArgParser.IsWidthValue(token)) { if (!options.TrySet(ResourceStrings.GetString(-1865042458), token)) return; continue; } return; } style.Apply(options, context); }

		public static void ValidateFormatArguments(string text, ComputedStyle style, ParseContext context) { var options = new OptionMap {
				{ ResourceStrings.GetString(-1865042890), null },
				{ ResourceStrings.GetString(-1865042909), null }
			}; if (ArgParser.TryApplyInherited(text, style, options.Keys, context)) return; foreach (var part in ArgParser.Split(text)) {
				// This token is offered to the first slot and, when TrySet refuses it, to the
				// second.
				if (part == ResourceStrings.GetString(-1865215395)) { if (!options.TrySet(ResourceStrings.GetString(-1865042890), part) && !options.TrySet(ResourceStrings.GetString(-1865042909), part)) return; continue; }
				if (ArgParser.TryParseLength(part, out double length, out string unit)) { if (!options.TrySet(ResourceStrings.GetString(-1865042890), part)) return; continue; }
				if (ArgParser.TryParseInt(part, out int number)) { if (!options.TrySet(ResourceStrings.GetString(-1865042909), part)) return; continue; } return; } style.Apply(options, context); }
	}
