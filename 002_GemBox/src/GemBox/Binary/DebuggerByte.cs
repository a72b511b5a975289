/*
 * Shows a byte in the debugger as its decimal value, three-digit octal and character, with control
 * characters escaped; EscapeString applies the same escaping to whole strings and also doubles
 * backslashes, building the result in a pooled StringBuilder.
 */
namespace GemBox.Binary
{
	using System;
	using System.Diagnostics;
	using System.Globalization;
	using System.Text;

	/// <summary>
	/// Provides a specialized debugger display for debugging <see cref="byte"/> instances as octal values and characters.
	/// </summary>
	[DebuggerDisplay(DebuggerDisplayValue, Type = DebuggerDisplayType)]
	internal struct DebuggerByte
	{
		private const string DebuggerDisplayType = "Byte";

		/// <summary>
		/// The debugger evaluates this expression against Value, and ",nq" drops the quotes it
		/// would otherwise put around the string.
		/// </summary>
		private const string DebuggerDisplayValue =
			"{" + nameof(DebuggerByte.Value) + ",nq}";

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly byte value;

		public DebuggerByte(byte value)
		{
			this.value = value;
		}

		/// <summary>
		/// Example: 65 gives "65 0o101 'A'" and 10 gives "10 0o012 '\n'"; PadLeft keeps octal at
		/// three digits, enough for 255 (0o377).
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public string Value =>
			string.Format(
				CultureInfo.InvariantCulture,
				"{0} 0o{1} '{2}'",
				value,
				Convert.ToString(value, 8).PadLeft(3, '0'),
				EscapeChar((char)value));

		private static string EscapeControlCodePoint(int controlCodePoint)
		{
			switch (controlCodePoint)
			{
				case 0:
					return "\\0";
				case 7:
					return "\\a";
				case 8:
					return "\\b";
				case 9:
					return "\\t";
				case 10:
					return "\\n";
				case 11:
					return "\\v";
				case 12:
					return "\\f";
				case 13:
					return "\\r";
				default:
					return "\\u{" + controlCodePoint.ToString("X", NumberFormatInfo.InvariantInfo) + "}";
			}
		}

		private static string EscapeChar(char value)
		{
			return
				char.IsControl(value)
				? EscapeControlCodePoint(value)
				: value.ToString();
		}

		public static string EscapeString(string value)
		{
			StringBuilder builder = StringBuilderPool.Acquire(16);

			foreach (char character in value)
			{
				// Backslashes are doubled before the control check, so a literal backslash can't
				// be mistaken for the start of an escape.
				if (character == '\\')
				{
					builder.Append(@"\\");
					continue;
				}

				if (char.IsControl(character))
				{
					builder.Append(EscapeControlCodePoint(character));
					continue;
				}

				builder.Append(character);
			}

			return StringBuilderPool.GetStringAndRelease(builder);
		}
	}
}
