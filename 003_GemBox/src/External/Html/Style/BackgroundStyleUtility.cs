/*
 * Parses one shorthand value into eight style keys by walking the input with a shared position
 * index that every StyleUtility call advances. Each pass tries, in order, a color, one or more
 * comma-separated URLs, and a position of up to two parts optionally followed by a slash and a
 * size. Only when all three fail is a plain token read and sorted into the image keyword, repeat,
 * box or attachment slot. A token that no slot takes ends the method without writing, while
 * running out of readable tokens stops the loop and still applies what was collected.
 */
using System;
namespace External.Html.Style
{
	internal static class BackgroundStyleUtility
	{
		/// <summary>
		/// Accepts one of five fixed keywords or any value with a unit; it is the part test when a
		/// position is read.
		/// </summary>
		private static bool IsPosition(string input)
		{
			double num;
			string text;
			return input == Class15.smethod_0(-1943173049) || input == Class15.smethod_0(-1943173030) || input == Class15.smethod_0(-1943173040) || input == Class15.smethod_0(-1943173020) || input == Class15.smethod_0(-1943172999) || StyleUtility.TryParseUnit(input, out num, out text);
		}
		private static bool IsSize(string input)
		{
			double num;
			string text;
			return input == Class15.smethod_0(-1943173110) || input == Class15.smethod_0(-1943173119) || input == Class15.smethod_0(-1943173099) || StyleUtility.TryParseUnit(input, out num, out text);
		}
		private static bool IsRepeat(string input)
		{
			return !(input != Class15.smethod_0(-1943173081)) || !(input != Class15.smethod_0(-1943173064)) || !(input != Class15.smethod_0(-1943172917)) || !(input != Class15.smethod_0(-1943172902));
		}
		private static bool IsBox(string input)
		{
			return !(input != Class15.smethod_0(-1943172886)) || !(input != Class15.smethod_0(-1943172869)) || !(input != Class15.smethod_0(-1943172983));
		}
		private static bool IsAttachment(string input)
		{
			return !(input != Class15.smethod_0(-1943172969)) || !(input != Class15.smethod_0(-1943172952)) || !(input != Class15.smethod_0(-1943172932));
		}
		public static void ReadBackground(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			StyleStorage styleStorage = new StyleStorage
			{
				{ Class15.smethod_0(-1943172944), null },
				{ Class15.smethod_0(-1943171237), null },
				{ Class15.smethod_0(-1943171230), null },
				{ Class15.smethod_0(-1943171320), null },
				{ Class15.smethod_0(-1943171310), null },
				{ Class15.smethod_0(-1943171270), null },
				{ Class15.smethod_0(-1943171134), null },
				{ Class15.smethod_0(-1943171092), null }
			};
			if (StyleUtility.IsGlobalValue(input, style, styleStorage.Keys, options))
			{
				return;
			}
			int num = 0;
			string text;
			while (StyleUtility.SkipWhitespace(input, ref num))
			{
				if (StyleUtility.TryParseColor(input, ref num, out text))
				{
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943172944), text))
					{
						return;
					}
				}
				else if (StyleUtility.TryParseUrl(input, ref num, out text))
				{
					string text2 = text;
					// Further URLs are accepted only while a comma precedes them. The loop stops
					// at the first comma not followed by a URL, and all URLs found are joined with
					// one separator string into a single value.
					while (StyleUtility.TrySkipSeparator(input, ref num, ','))
					{
						if (!StyleUtility.TryParseUrl(input, ref num, out text))
						{
							break;
						}
						text2 = text2 + Class15.smethod_0(-1943172287) + text;
					}
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943171237), text2))
					{
						return;
					}
				}
				else if (StyleUtility.TryParseMultiValue(input, ref num, out text, 2, new Predicate<string>(BackgroundStyleUtility.IsPosition), true))
				{
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943171230), text))
					{
						return;
					}
					// The size is stored only when both the slash and a size parse succeed; only a
					// refused TrySetValue aborts here.
					if (StyleUtility.TrySkipSeparator(input, ref num, '/') && StyleUtility.TryParseMultiValue(input, ref num, out text, 2, new Predicate<string>(BackgroundStyleUtility.IsSize), false) && !styleStorage.TrySetValue(Class15.smethod_0(-1943171320), text))
					{
						return;
					}
				}
				else
				{
					// A false result means no token could be read, so the loop ends and the values
					// gathered so far are still applied.
					if (!StyleUtility.TryReadNext(input, ref num, out text, false))
					{
						break;
					}
					if (text == Class15.smethod_0(-1943172707))
					{
						if (!styleStorage.TrySetValue(Class15.smethod_0(-1943171237), text))
						{
							return;
						}
					}
					else if (BackgroundStyleUtility.IsRepeat(text))
					{
						if (!styleStorage.TrySetValue(Class15.smethod_0(-1943171310), text))
						{
							return;
						}
					}
					else if (BackgroundStyleUtility.IsBox(text))
					{
						// A box keyword fills the sixth key first and the seventh only when the
						// sixth refuses it, so two box tokens can fill both.
						if (!styleStorage.TrySetValue(Class15.smethod_0(-1943171270), text) && !styleStorage.TrySetValue(Class15.smethod_0(-1943171134), text))
						{
							return;
						}
					}
					else
					{
						if (!BackgroundStyleUtility.IsAttachment(text))
						{
							return;
						}
						if (!styleStorage.TrySetValue(Class15.smethod_0(-1943171092), text))
						{
							return;
						}
					}
				}
			}
			style.SetValues(styleStorage, options);
		}
	}
}
