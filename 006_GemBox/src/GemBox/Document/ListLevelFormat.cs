/*
 * Edits the formatting of one level of a list style through a handle to the underlying level. Most
 * setters wrap their change in ModifyStyle, which hands the level style to
 * NodeHelpers.InvokeAndDetach, while the paragraph and character formats are wrapped once and
 * cached. ApplyTemplate and GetTemplateType translate between preset list templates and these
 * properties. Equality compares the level number and the style reference.
 */
namespace GemBox.Document
{
	using System;
	using System.Diagnostics;
	using System.Globalization;
	public sealed partial class ListLevelFormat : Format
	{
		/// <summary>
		/// Cached wrappers over the handle's paragraph and character formats, created on first
		/// access.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ParagraphFormat paragraphFormat;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CharacterFormat characterFormat;
		internal ListLevelFormat(ListLevelHandle a)
		{
			source = a;
		}
		public int Level
		{
			get
			{
				return source.GetLevel();
			}
		}
		public int StartAt
		{
			get
			{
				// A missing start value reads as 0.
				return source.GetStartAt().GetValueOrDefault();
			}
			set
			{
				source.SetStartAt(new int?(value));
			}
		}
		/// <summary>
		/// Unlike StartAt, returns the handle's explicit value and keeps null when none is set.
		/// </summary>
		internal int? GetStartAtOrNull()
		{
			return source.GetExplicitStartAt();
		}
		public NumberStyle NumberStyle
		{
			set
			{
				// Changing the style also clears the prefix and format on the level style.
				ModifyStyle((Action<ListLevelStyle>)delegate (ListLevelStyle a)
				{
					a.SetNumberStyle(value);
					a.SetPrefix(null);
					a.SetFormat(null);
				});
			}
		}
		public int RestartAfterLevel
		{
			set
			{
				ModifyStyle(delegate (ListLevelStyle a)
				{
					a.SetRestartAfterLevel(value);
				});
			}
		}
		public ParagraphStyle AssociatedParagraphStyle
		{
			set
			{
				ModifyStyle(delegate (ListLevelStyle a)
				{
					a.SetParagraphStyle(value);
				});
			}
		}
		public bool IsLegal
		{
			set
			{
				ModifyStyle(delegate (ListLevelStyle a)
				{
					a.SetIsLegal(value);
				});
			}
		}
		public ListTrailingCharacter TrailingCharacter
		{
			set
			{
				ModifyStyle(delegate (ListLevelStyle a)
				{
					a.SetTrailingCharacter(value);
				});
			}
		}
		public string NumberFormat
		{
			set
			{
				ModifyStyle(delegate (ListLevelStyle a)
				{
					a.SetText(value);
					// New format text resets the bullet-font flag to unset (null).
					a.SetHasBulletFont(null);
				});
			}
		}
		public Picture BulletPicture
		{
			set
			{
				ModifyStyle(delegate (ListLevelStyle a)
				{
					a.SetBulletPicture(value);
				});
			}
		}
		public HorizontalAlignment Alignment
		{
			set
			{
				// Only left, center and right are accepted; any other value throws before the
				// style is touched.
				if (value != HorizontalAlignment.Left && value != HorizontalAlignment.Center && value != HorizontalAlignment.Right)
				{
					throw new InvalidOperationException(ResourceStrings.GetString(-1865350641));
				}
				ModifyStyle(delegate (ListLevelStyle a)
				{
					a.SetAlignment(value);
				});
			}
		}
		public ParagraphFormat ParagraphFormat
		{
			get
			{
				if (paragraphFormat == null)
				{
					paragraphFormat = new ParagraphFormat(source.GetParagraphFormat());
				}
				return paragraphFormat;
			}
		}
		public CharacterFormat CharacterFormat
		{
			get
			{
				if (characterFormat == null)
				{
					characterFormat = new CharacterFormat(source.GetCharacterFormat());
				}
				return characterFormat;
			}
			[param: System.Diagnostics.CodeAnalysis.AllowNull]
			set
			{
				// Null resets the level's character format; otherwise the given format is passed
				// to CopyTo onto the level's format rather than stored.
				if (value == null)
				{
					source.GetCharacterFormat().Reset(null);
					return;
				}
				value.CopyTo(source.GetCharacterFormat());
			}
		}
		/// <summary>
		/// Number position is the paragraph's left indentation and text position is its special
		/// indentation, so both share the cached ParagraphFormat.
		/// </summary>
		public double NumberPosition
		{
			get
			{
				return this.ParagraphFormat.LeftIndentation;
			}
			set
			{
				this.ParagraphFormat.LeftIndentation = value;
			}
		}
		public double TextPosition
		{
			get
			{
				return this.ParagraphFormat.SpecialIndentation;
			}
			set
			{
				this.ParagraphFormat.SpecialIndentation = value;
			}
		}
		protected override DocumentModel DocumentCore
		{
			get
			{
				return source.GetState().GetDocument();
			}
		}
		public override void ClearFormatting()
		{
			source.Reset(null);
		}
		public override string ToString()
		{
			return string.Format((IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865350466), new object[]
			{
				StartAt,
				this.NumberStyle,
				NumberFormat,
				Alignment,
				NumberPosition,
				TextPosition
			});
		}
		public override bool Equals(object obj)
		{
			ListLevelFormat a = obj as ListLevelFormat;
			return (object)a != null && IsEquivalentTo(a);
		}
		/// <summary>
		/// Equivalent when both sit at the same level and the level styles compare equal with ==;
		/// GetHashCode combines the same two values.
		/// </summary>
		internal bool IsEquivalentTo(ListLevelFormat a)
		{
			return a != null && source.GetLevel() == a.source.GetLevel() && source.GetStyle() == a.source.GetStyle();
		}
		public override int GetHashCode()
		{
			return HashCombiner.Combine(source.GetLevel(), source.GetStyle().GetHashCode());
		}
		public static bool operator ==(ListLevelFormat first, ListLevelFormat second)
		{
			// A null first operand equals only a null second; a null second makes IsEquivalentTo
			// return false.
			if ((object)first != (object)second)
			{
				if ((object)first == null)
				{
					return false;
				}
				return first.IsEquivalentTo(second);
			}
			return true;
		}
		public static bool operator !=(ListLevelFormat first, ListLevelFormat second)
		{
			return !(first == second);
		}
		internal void ApplyTemplate(ListTemplateType a)
		{
			// Each bullet template sets Bullet style, a preset format text and a font name, and
			// None clears the format; other types change nothing.
			switch (a)
			{
			case ListTemplateType.Bullet:
				this.NumberStyle = NumberStyle.Bullet;
				NumberFormat = ResourceStrings.GetString(-1865339106);
				this.CharacterFormat.FontName = ResourceStrings.GetString(-1865350456);
				break;
			case ListTemplateType.BulletCircle:
				this.NumberStyle = NumberStyle.Bullet;
				NumberFormat = ResourceStrings.GetString(-1865225308);
				this.CharacterFormat.FontName = ResourceStrings.GetString(-1865350853);
				break;
			case ListTemplateType.BulletSquare:
				this.NumberStyle = NumberStyle.Bullet;
				NumberFormat = ResourceStrings.GetString(-1865339131);
				this.CharacterFormat.FontName = ResourceStrings.GetString(-1865335075);
				break;
			case ListTemplateType.None:
				this.NumberStyle = NumberStyle.None;
				NumberFormat = null;
				break;
			}
		}
		internal ListTemplateType GetTemplateType()
		{
			// Circle and square are recognized first by their exact format text and font pair,
			// since they also use Bullet style and would otherwise map to Bullet.
			if (NumberFormat == ResourceStrings.GetString(-1865225308) && this.CharacterFormat.FontName == ResourceStrings.GetString(-1865350853))
			{
				return ListTemplateType.BulletCircle;
			}
			if (NumberFormat == ResourceStrings.GetString(-1865339131) && this.CharacterFormat.FontName == ResourceStrings.GetString(-1865335075))
			{
				return ListTemplateType.BulletSquare;
			}
			switch (this.NumberStyle)
			{
			case NumberStyle.Bullet:
				return ListTemplateType.Bullet;
			// Decimal and DecimalZero both map to NumberWithDot, and unlisted styles fall back to
			// Bullet.
			case NumberStyle.Decimal:
			case NumberStyle.DecimalZero:
				return ListTemplateType.NumberWithDot;
			case NumberStyle.LowerLetter:
				return ListTemplateType.LowerLetterWithDot;
			case NumberStyle.UpperLetter:
				return ListTemplateType.UpperLetterWithDot;
			case NumberStyle.LowerRoman:
				return ListTemplateType.LowerRomanNumberWithDot;
			case NumberStyle.UpperRoman:
				return ListTemplateType.UpperRomanNumberWithDot;
			case NumberStyle.None:
				return ListTemplateType.None;
			default:
				return ListTemplateType.Bullet;
			}
		}
		/// <summary>
		/// Each style setter, from NumberStyle through Alignment, routes its change here; StartAt
		/// instead calls the handle directly.
		/// </summary>
		private void ModifyStyle(Action<ListLevelStyle> a)
		{
			NodeHelpers.InvokeAndDetach<ListLevelStyle>(source, a);
		}
	}
}
