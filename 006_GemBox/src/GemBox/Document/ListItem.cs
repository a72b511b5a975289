/*
 * Renders the visible number or bullet of one list item. BuildInlines runs lazily on first access
 * to Inlines or ToString, and fills both the inline collection and the plain text at once.
 * GetNumberParts walks the level's number format and yields strings and bullet pictures,
 * FormatNumber turns each referenced level's counter into text, and PrepareBulletPicture sizes
 * pictures to the font. The inlines sit in a container whose character format drops hidden and
 * underline.
 */
namespace GemBox.Document
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Text;
	public sealed partial class ListItem : IValueProvider
	{
		/// <summary>
		/// Counters indexed by level; entry k supplies the value for a %(k+1) placeholder.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int[] numbers;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private InlineCollection inlines;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string text;
		internal ListItem(ListItemElement a, int[] b)
		{
			itemElement = a;
			numbers = b;
		}
		public Paragraph Paragraph
		{
			get
			{
				return itemElement.GetElement() as Paragraph;
			}
		}
		public Element Element
		{
			get
			{
				return itemElement.GetElement();
			}
		}
		public IList<int> Numbers
		{
			get
			{
				return numbers;
			}
		}
		public InlineCollection Inlines
		{
			get
			{
				if (inlines == null)
				{
					BuildInlines();
				}
				return inlines;
			}
		}
		public override string ToString()
		{
			if (text == null)
			{
				BuildInlines();
			}
			return text;
		}
		private void BuildInlines()
		{
			inlines = new InlineCollection(CreateNumberParent(itemElement));
			inlines.SetOwner(this);
			string c;
			StringBuilder d = new StringBuilder();
			ListFormat e = itemElement.ListFormat;
			// Only paragraphs get the trailing tab or space; text collects strings only, so
			// pictures add nothing to ToString.
			foreach (object f in GetNumberParts(numbers, e, itemElement.GetElement().ElementType == ElementType.Paragraph))
			{
				CharacterFormat g = e.ListLevelFormat.CharacterFormat;
				c = f as string;
				Picture h;
				if (!string.IsNullOrEmpty(c))
				{
					d.Append(c);
					foreach (Inline j in Run.CreateInlines(itemElement.Document, c, g, null))
					{
						inlines.Add(j);
					}
					continue;
				}
				else
				{
					h = f as Picture;
					if (h != null)
					{
						inlines.Add(PrepareBulletPicture(h.Clone(), g));
					}
				}
			}
			text = d.ToString();
		}
		private static Element CreateNumberParent(ListItemElement a)
		{
			CharacterFormat b;
			Element c = a.CreateNumberContainer(out b);
			// Bullets lose bold and italic, and every number is unhidden and not underlined.
			if (a.ListFormat.ListLevelFormat.NumberStyle == NumberStyle.Bullet)
			{
				b.Bold = false;
				b.Italic = false;
			}
			b.Hidden = false;
			b.UnderlineStyle = UnderlineType.None;
			return c;
		}
		/// <summary>
		/// Placeholders %1 to %9 refer to levels 0 to 8, and those deeper than the current level
		/// are skipped along with their digit. For example, "%1.%2." at level 0 yields the level-0
		/// number followed by two dots. A '%' not followed by 1 to 9 stays literal.
		/// </summary>
		private static IEnumerable GetNumberParts(int[] a, ListFormat b, bool c)
		{
			ListLevelFormat d = b.ListLevelFormat;
			if (d == null)
			{
				yield break;
			}
			string e = d.NumberFormat;
			if (string.IsNullOrEmpty(e))
			{
				if (d.HasBulletFont())
				{
					yield return '\0';
				}
				yield break;
			}
			int f = b.ListLevelNumber;
			StringBuilder g = new StringBuilder();
			bool h = false;
			for (int i = 0; i < e.Length; i++)
			{
				char j = e[i];
				int k;
				if (j == '%' && i + 1 < e.Length)
				{
					k = e[i + 1] - '1';
					if (k >= 0 && k <= 8)
					{
						i++;
						if (k < 0 || k > f)
						{
							continue;
						}
						h = true;
						ListLevelFormat l = b.GetLevelFormat(k);
						// Legal numbering forces every referenced level to decimal.
						NumberStyle m = (!d.IsLegal) ? l.NumberStyle : NumberStyle.Decimal;
						Picture n;
						if (m != NumberStyle.Bullet || (n = l.BulletPicture) == null)
						{
							g.Append(FormatNumber(a[k], m, l));
							continue;
						}
						// Pending text is flushed first so the picture keeps its place in the
						// sequence.
						if (g.Length > 0)
						{
							yield return g.ToString();
							g.Length = 0;
						}
						yield return n;
						continue;
					}
				}
				g.Append(j);
			}
			if (h)
			{
				if (g.Length > 0)
				{
					yield return g.ToString();
				}
			}
			else
			{
				// With no placeholder, the whole format is shown literally, or the level's bullet
				// picture is shown when its style is Bullet and it has one.
				Picture o = null;
				if (d.NumberStyle == NumberStyle.Bullet && (o = d.BulletPicture) != null)
				{
					yield return o;
				}
				else
				{
					yield return e;
				}
			}
			if (!c)
			{
				yield break;
			}
			string p = GetTrailingText(d.TrailingCharacter);
			if (!string.IsNullOrEmpty(p))
			{
				yield return p;
			}
			yield break;
		}
		/// <summary>
		/// Bullet returns the format text itself; None and unlisted styles give an empty string.
		/// </summary>
		private static string FormatNumber(int a, NumberStyle b, ListLevelFormat c)
		{
			switch (b)
			{
			case NumberStyle.Decimal:
				return NumeralFormatter.FormatInteger(a, c.GetLevelText());
			case NumberStyle.UpperRoman:
				return NumeralFormatter.ToRoman(a).ToUpperInvariant();
			case NumberStyle.LowerRoman:
				return NumeralFormatter.ToRoman(a);
			case NumberStyle.UpperLetter:
				return NumeralFormatter.ToAlphabetic(a, true);
			case NumberStyle.LowerLetter:
				return NumeralFormatter.ToAlphabetic(a, false);
			case NumberStyle.Bullet:
				return c.NumberFormat;
			case NumberStyle.None:
				return string.Empty;
			case NumberStyle.DecimalZero:
				return NumeralFormatter.FormatWithDefault(a, c.GetLevelText());
			case NumberStyle.DecimalEnclosedCircle:
				return NumeralFormatter.ToCircledNumber(a);
			case NumberStyle.JapaneseCounting:
				return NumeralFormatter.ToChinese(a);
			case NumberStyle.ChineseCounting:
				return NumeralFormatter.ToChineseShort(a);
			case NumberStyle.ChineseCountingThousand:
				return NumeralFormatter.ToChineseFinancial(a);
			default:
				return string.Empty;
			}
		}
		private static string GetTrailingText(ListTrailingCharacter a)
		{
			switch (a)
			{
			case ListTrailingCharacter.Tab:
				return ResourceStrings.GetString(-1865350649);
			case ListTrailingCharacter.Space:
				return ResourceStrings.GetString(-1865220374);
			case ListTrailingCharacter.Nothing:
				return string.Empty;
			default:
				return string.Empty;
			}
		}
		private static Picture PrepareBulletPicture(Picture a, CharacterFormat b)
		{
			a.CharacterFormat = b.Clone();
			Size c = a.Layout.Size;
			double d;
			// Scale d is the picture's layout height over the image's intrinsic height, falling
			// back to 1 if that lookup throws.
			try
			{
				d = c.Height / ContentTypeMapper.GetImageSize(a.GraphicData.PictureContent.Content).Height;
			}
			catch
			{
				d = 1.0;
			}
			// Height becomes d times the font size minus 2, with the size floored at 4. For
			// example, layout 20 over image 10 gives d 2, and size 12 then gives height 20.
			a.Layout.Size = c.ScaleToHeight(d * (Math.Max(b.Size, 4.0) - 2.0));
			return a;
		}
		object IValueProvider.GetValue()
		{
			return this.Element;
		}
		object IValueProvider.Resolve(bool a)
		{
			return new ContentPosition(this.Element, a);
		}
	}
}
