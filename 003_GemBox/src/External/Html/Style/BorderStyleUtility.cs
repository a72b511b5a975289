/*
 * Reads border shorthand values and spreads them over per-side style keys. The four static arrays
 * name the keys for color, radius, style and width. The quad readers collect up to four values and
 * hand them, with one of these arrays, to StyleUtility.SetQuadValues. ReadBorder and the four
 * single-side readers share ReadBorderSides and differ only in which keys their three StyleStorage
 * instances hold. ReadBorderImage parses a slash-separated sequence into five slots, and
 * ReadBorderRadius adds an optional second group after a slash that is appended to each corner
 * value.
 */
using System;
using System.Collections.Generic;
namespace External.Html.Style
{
	internal static class BorderStyleUtility
	{
		/// <summary>
		/// ReadBorder puts these same four keys into its color storage, and each single-side reader
		/// uses one of them. Array order decides which position of a one- to four-value list each
		/// key receives in SetQuadValues.
		/// </summary>
		private static readonly string[] ColorProperties = new string[]
		{
			Class15.smethod_0(-1943171088),
			Class15.smethod_0(-1943171173),
			Class15.smethod_0(-1943171168),
			Class15.smethod_0(-1943171514)
		};
		/// <summary>
		/// Order matters beyond SetQuadValues: ReadBorderRadius indexes this array directly when it
		/// pairs the second value group with the corners.
		/// </summary>
		private static readonly string[] RadiusProperties = new string[]
		{
			Class15.smethod_0(-1943171474),
			Class15.smethod_0(-1943171469),
			Class15.smethod_0(-1943171563),
			Class15.smethod_0(-1943171534)
		};
		private static readonly string[] StyleProperties = new string[]
		{
			Class15.smethod_0(-1943171374),
			Class15.smethod_0(-1943171331),
			Class15.smethod_0(-1943171454),
			Class15.smethod_0(-1943171416)
		};
		private static readonly string[] WidthProperties = new string[]
		{
			Class15.smethod_0(-1943171408),
			Class15.smethod_0(-1943171749),
			Class15.smethod_0(-1943171744),
			Class15.smethod_0(-1943171834)
		};
		private static bool IsImageSlice(string input)
		{
			double value;
			string text;
			return input == Class15.smethod_0(-1943171794) || StyleUtility.TryParseUnit(input, out value, out text) || StyleUtility.TryParseNumber(input, out value);
		}
		private static bool IsImageWidth(string input)
		{
			double value;
			string text;
			return input == Class15.smethod_0(-1943173110) || StyleUtility.TryParseUnit(input, out value, out text) || StyleUtility.TryParseNumber(input, out value);
		}
		private static bool IsImageOutset(string input)
		{
			double value;
			string text;
			return StyleUtility.TryParseUnit(input, out value, out text) || StyleUtility.TryParseNumber(input, out value);
		}
		private static bool IsImageRepeat(string input)
		{
			return !(input != Class15.smethod_0(-1943171803)) || !(input != Class15.smethod_0(-1943173081)) || !(input != Class15.smethod_0(-1943171785)) || !(input != Class15.smethod_0(-1943171637));
		}
		/// <summary>
		/// Copies the keys into a new array first, so the callers' loops walk a snapshot while
		/// TrySetValue writes into the same storage.
		/// </summary>
		private static IEnumerable<string> GetKeys(IDictionary<string, string> dictionary)
		{
			string[] array = new string[dictionary.Count];
			int num = 0;
			foreach (string current in dictionary.Keys)
			{
				array[num++] = current;
			}
			return array;
		}
		/// <summary>
		/// Returns false when a token fits no kind or a storage refuses it; in that case nothing
		/// has been written to the style. Otherwise it passes all three storages, or their keys, to
		/// the style and returns true.
		/// </summary>
		private static bool ReadBorderSides(string input, HtmlElementStyle style, StyleStorage widthStorage, StyleStorage styleStorage, StyleStorage colorStorage, StyleValueOptions options)
		{
			// Two keywords are handled before any tokenizing: the first marks every key of all
			// three storages inherited, and the second sets them all to initial values. Neither
			// goes through StyleUtility.IsGlobalValue.
			if (input != Class15.smethod_0(-1943172701))
			{
				if (input != Class15.smethod_0(-1943172683))
				{
					int num = 0;
					while (StyleUtility.SkipWhitespace(input, ref num))
					{
						string text;
						if (StyleUtility.TryParseColor(input, ref num, out text))
						{
							// One color applies to every key in the color storage, so for
							// ReadBorder a single color fills all four keys at once.
							foreach (string current in BorderStyleUtility.GetKeys(colorStorage))
							{
								if (!colorStorage.TrySetValue(current, text))
								{
									return false;
								}
							}
						}
						else
						{
							if (!StyleUtility.TryReadNext(input, ref num, out text, false))
							{
								break;
							}
							if (StyleUtility.IsWidth(text))
							{
								foreach (string current2 in BorderStyleUtility.GetKeys(widthStorage))
								{
									if (!widthStorage.TrySetValue(current2, text))
									{
										return false;
									}
								}
							}
							else
							{
								// A token that is neither a color, a width nor a style makes the
								// whole value invalid.
								if (!StyleUtility.IsStyle(text))
								{
									return false;
								}
								foreach (string current3 in BorderStyleUtility.GetKeys(styleStorage))
								{
									if (!styleStorage.TrySetValue(current3, text))
									{
										return false;
									}
								}
							}
						}
					}
					style.SetValues(widthStorage, options);
					style.SetValues(styleStorage, options);
					style.SetValues(colorStorage, options);
					return true;
				}
				style.SetInitialValue(widthStorage.Keys, options);
				style.SetInitialValue(styleStorage.Keys, options);
				style.SetInitialValue(colorStorage.Keys, options);
				return true;
			}
			else
			{
				style.SetInheritedValue(widthStorage.Keys, options);
				style.SetInheritedValue(styleStorage.Keys, options);
				style.SetInheritedValue(colorStorage.Keys, options);
			}
			return true;
		}
		/// <summary>
		/// Only a true result from ReadBorderSides, including the two keyword cases, goes on to
		/// reset to null the five keys that ReadBorderImage fills.
		/// </summary>
		public static void ReadBorder(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			if (BorderStyleUtility.ReadBorderSides(input, style, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171408),
					null
				},
				{
					Class15.smethod_0(-1943171749),
					null
				},
				{
					Class15.smethod_0(-1943171744),
					null
				},
				{
					Class15.smethod_0(-1943171834),
					null
				}
			}, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171374),
					null
				},
				{
					Class15.smethod_0(-1943171331),
					null
				},
				{
					Class15.smethod_0(-1943171454),
					null
				},
				{
					Class15.smethod_0(-1943171416),
					null
				}
			}, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171088),
					null
				},
				{
					Class15.smethod_0(-1943171173),
					null
				},
				{
					Class15.smethod_0(-1943171168),
					null
				},
				{
					Class15.smethod_0(-1943171514),
					null
				}
			}, options))
			{
				style.SetValue(Class15.smethod_0(-1943171617), null, options);
				style.SetValue(Class15.smethod_0(-1943171611), null, options);
				style.SetValue(Class15.smethod_0(-1943171701), null, options);
				style.SetValue(Class15.smethod_0(-1943171696), null, options);
				style.SetValue(Class15.smethod_0(-1943171658), null, options);
			}
		}
		/// <summary>
		/// The return value of ReadBorderSides is ignored here and in the other single-side
		/// readers, so an invalid value simply leaves the style unchanged.
		/// </summary>
		public static void ReadBorderTop(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			BorderStyleUtility.ReadBorderSides(input, style, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171408),
					null
				}
			}, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171374),
					null
				}
			}, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171088),
					null
				}
			}, options);
		}
		public static void ReadBorderRight(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			BorderStyleUtility.ReadBorderSides(input, style, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171749),
					null
				}
			}, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171331),
					null
				}
			}, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171173),
					null
				}
			}, options);
		}
		public static void ReadBorderBottom(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			BorderStyleUtility.ReadBorderSides(input, style, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171744),
					null
				}
			}, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171454),
					null
				}
			}, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171168),
					null
				}
			}, options);
		}
		public static void ReadBorderLeft(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			BorderStyleUtility.ReadBorderSides(input, style, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171834),
					null
				}
			}, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171416),
					null
				}
			}, new StyleStorage
			{
				{
					Class15.smethod_0(-1943171514),
					null
				}
			}, options);
		}
		/// <summary>
		/// Every token must be a color. A non-color or a fifth color aborts before SetQuadValues,
		/// so at most four values are ever passed on.
		/// </summary>
		public static void ReadBorderColor(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			if (StyleUtility.IsGlobalValue(input, style, BorderStyleUtility.ColorProperties, options))
			{
				return;
			}
			int num = 0;
			List<string> list = new List<string>(4);
			while (StyleUtility.SkipWhitespace(input, ref num))
			{
				string item;
				if (!StyleUtility.TryParseColor(input, ref num, out item))
				{
					return;
				}
				if (list.Count == 4)
				{
					return;
				}
				list.Add(item);
			}
			StyleUtility.SetQuadValues(list, BorderStyleUtility.ColorProperties, style, options);
		}
		public static void ReadBorderImage(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			// Five slots, filled by the URL or keyword branch and by the IsImageSlice,
			// IsImageWidth, IsImageOutset and IsImageRepeat branches below.
			StyleStorage styleStorage = new StyleStorage
			{
				{
					Class15.smethod_0(-1943171696),
					null
				},
				{ Class15.smethod_0(-1943171701), null
				},
				{ Class15.smethod_0(-1943171658), null
				},
				{ Class15.smethod_0(-1943171617), null
				},
				{
					Class15.smethod_0(-1943171611),
					null
				}
			};
			if (StyleUtility.IsGlobalValue(input, style, styleStorage.Keys, options))
			{
				return;
			}
			int num = 0;
			string text;
			while (StyleUtility.SkipWhitespace(input, ref num))
			{
				if (StyleUtility.TryParseUrl(input, ref num, out text))
				{
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943171696), text))
					{
						return;
					}
				}
				else if (StyleUtility.TryParseMultiValue(input, ref num, out text, 5, new Predicate<string>(BorderStyleUtility.IsImageSlice), true))
				{
					if (!styleStorage.TrySetValue(Class15.smethod_0(-1943171701), text))
					{
						return;
					}
					// The slice group takes up to five parts. A slash after it opens an optional
					// width group of up to four, and a second slash opens an outset group of up to
					// four. A group that fails to parse after its slash is skipped without
					// aborting.
					if (StyleUtility.TrySkipSeparator(input, ref num, '/'))
					{
						if (StyleUtility.TryParseMultiValue(input, ref num, out text, 4, new Predicate<string>(BorderStyleUtility.IsImageWidth), true) && !styleStorage.TrySetValue(Class15.smethod_0(-1943171658), text))
						{
							return;
						}
						if (StyleUtility.TrySkipSeparator(input, ref num, '/') && StyleUtility.TryParseMultiValue(input, ref num, out text, 4, new Predicate<string>(BorderStyleUtility.IsImageOutset), true) && !styleStorage.TrySetValue(Class15.smethod_0(-1943171617), text))
						{
							return;
						}
					}
				}
				else
				{
					if (!StyleUtility.TryReadNext(input, ref num, out text, false))
					{
						break;
					}
					// This keyword goes to the same slot as a URL.
					if (text == Class15.smethod_0(-1943172707))
					{
						if (!styleStorage.TrySetValue(Class15.smethod_0(-1943171696), text))
						{
							return;
						}
					}
					else
					{
						if (!BorderStyleUtility.IsImageRepeat(text) || !styleStorage.TrySetValue(Class15.smethod_0(-1943171611), text))
						{
							return;
						}
					}
				}
			}
			style.SetValues(styleStorage, options);
		}
		/// <summary>
		/// Example: for "1px 2px / 3px", the first group ["1px","2px"] goes through SetQuadValues.
		/// The second group has one value, so each of the four corners then gets its current value
		/// plus the separator string and "3px".
		/// </summary>
		public static void ReadBorderRadius(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			if (StyleUtility.IsGlobalValue(input, style, BorderStyleUtility.RadiusProperties, options))
			{
				return;
			}
			int num = 0;
			// list holds the values before the slash and list3 those after it, while list2 points
			// at whichever list is being filled.
			List<string> list = new List<string>(4);
			List<string> list2 = list;
			List<string> list3 = null;
			while (StyleUtility.SkipWhitespace(input, ref num))
			{
				string text;
				// Every token must parse as a unit, and each list holds at most four; a token that
				// fails either check drops the whole value.
				if (StyleUtility.TryReadNext(input, ref num, out text, true))
				{
					double value;
					string text2;
					if (!StyleUtility.TryParseUnit(text, out value, out text2))
					{
						return;
					}
					if (list2.Count == 4)
					{
						return;
					}
					list2.Add(text);
				}
				if (StyleUtility.TrySkipSeparator(input, ref num, '/'))
				{
					// Only one slash is allowed: a second one, seen while list2 already points at
					// list3, aborts before anything is written.
					if (list2 != list)
					{
						return;
					}
					list2 = (list3 = new List<string>(4));
				}
			}
			// The first group is written first because the cases below read each corner back
			// through the style indexer and append the second group to it.
			StyleUtility.SetQuadValues(list, BorderStyleUtility.RadiusProperties, style, options);
			if (list3 != null)
			{
				// A slash with no values after it gives a count of 0, which matches no case, so
				// only the first group ends up written.
				int count = list3.Count;
				switch (count)
				{
				case 1:
				{
					string[] array = BorderStyleUtility.RadiusProperties;
					for (int j = 0; j < array.Length; j++)
					{
						string text2 = array[j];
						style.SetValue(text2, style[text2] + Class15.smethod_0(-1943183262) + list3[0], options);
					}
					return;
				}
				// With ["x","y"], corners 0 and 2 get "x" appended and corners 1 and 3 get "y".
				case 2:
					style.SetValue(BorderStyleUtility.RadiusProperties[0], style[BorderStyleUtility.RadiusProperties[0]] + Class15.smethod_0(-1943183262) + list3[0], options);
					style.SetValue(BorderStyleUtility.RadiusProperties[1], style[BorderStyleUtility.RadiusProperties[1]] + Class15.smethod_0(-1943183262) + list3[1], options);
					style.SetValue(BorderStyleUtility.RadiusProperties[2], style[BorderStyleUtility.RadiusProperties[2]] + Class15.smethod_0(-1943183262) + list3[0], options);
					style.SetValue(BorderStyleUtility.RadiusProperties[3], style[BorderStyleUtility.RadiusProperties[3]] + Class15.smethod_0(-1943183262) + list3[1], options);
					return;
				// With ["x","y","z"], the corners get x, y, z and then y again for the last one.
				case 3:
					style.SetValue(BorderStyleUtility.RadiusProperties[0], style[BorderStyleUtility.RadiusProperties[0]] + Class15.smethod_0(-1943183262) + list3[0], options);
					style.SetValue(BorderStyleUtility.RadiusProperties[1], style[BorderStyleUtility.RadiusProperties[1]] + Class15.smethod_0(-1943183262) + list3[1], options);
					style.SetValue(BorderStyleUtility.RadiusProperties[2], style[BorderStyleUtility.RadiusProperties[2]] + Class15.smethod_0(-1943183262) + list3[2], options);
					style.SetValue(BorderStyleUtility.RadiusProperties[3], style[BorderStyleUtility.RadiusProperties[3]] + Class15.smethod_0(-1943183262) + list3[1], options);
					return;
				case 4:
					style.SetValue(BorderStyleUtility.RadiusProperties[0], style[BorderStyleUtility.RadiusProperties[0]] + Class15.smethod_0(-1943183262) + list3[0], options);
					style.SetValue(BorderStyleUtility.RadiusProperties[1], style[BorderStyleUtility.RadiusProperties[1]] + Class15.smethod_0(-1943183262) + list3[1], options);
					style.SetValue(BorderStyleUtility.RadiusProperties[2], style[BorderStyleUtility.RadiusProperties[2]] + Class15.smethod_0(-1943183262) + list3[2], options);
					style.SetValue(BorderStyleUtility.RadiusProperties[3], style[BorderStyleUtility.RadiusProperties[3]] + Class15.smethod_0(-1943183262) + list3[3], options);
					return;
				}
			}
		}
		/// <summary>
		/// Same shape as ReadBorderColor, but it works on whitespace-split tokens, each checked
		/// with IsStyle and capped at four.
		/// </summary>
		public static void ReadBorderStyle(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			if (StyleUtility.IsGlobalValue(input, style, BorderStyleUtility.StyleProperties, options))
			{
				return;
			}
			List<string> list = new List<string>(4);
			string[] array = StyleUtility.Split(input);
			for (int i = 0; i < array.Length; i++)
			{
				string item = array[i];
				if (!StyleUtility.IsStyle(item))
				{
					return;
				}
				if (list.Count == 4)
				{
					return;
				}
				list.Add(item);
			}
			StyleUtility.SetQuadValues(list, BorderStyleUtility.StyleProperties, style, options);
		}
		/// <summary>
		/// Each token must pass IsWidth, and a fifth token aborts before SetQuadValues.
		/// </summary>
		public static void ReadBorderWidth(string input, HtmlElementStyle style, StyleValueOptions options)
		{
			if (StyleUtility.IsGlobalValue(input, style, BorderStyleUtility.WidthProperties, options))
			{
				return;
			}
			List<string> list = new List<string>(4);
			string[] array = StyleUtility.Split(input);
			for (int i = 0; i < array.Length; i++)
			{
				string item = array[i];
				if (!StyleUtility.IsWidth(item))
				{
					return;
				}
				if (list.Count == 4)
				{
					return;
				}
				list.Add(item);
			}
			StyleUtility.SetQuadValues(list, BorderStyleUtility.WidthProperties, style, options);
		}
	}
}
