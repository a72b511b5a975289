/*
 * Exposes a paragraph's list membership, meaning which list style it uses and at which of nine
 * levels, as a wrapper over an inner format state. Style reads and writes go through
 * ListStyleOverrides, where the document's NoListOverrides instance stands for "not a list". Level
 * formats are then looked up in those overrides by the current level number. Equality is identity
 * of the inner state, so two wrappers over one state compare equal.
 */
namespace GemBox.Document
{
	using System;
	public sealed partial class ListFormat : Format
	{
		public ListFormat() : this((FormatState)new ListFormatState())
		{
		}
		internal ListFormat(FormatState a)
		{
			innerFormat = a;
		}
		internal void ApplyStyle(ListStyleOverrides a)
		{
			NodeHelpers.InvokeAndDetach<ListFormatState>(innerFormat, delegate (ListFormatState b)
			{
				b.SetListStyle(a);
			});
		}
		/// <summary>
		/// Returns null both when no overrides exist and when they are the document's shared
		/// no-list instance, so IsList is false in either case.
		/// </summary>
		public ListStyle Style
		{
			get
			{
				ListStyleOverrides a = GetStyleOverrides();
				if (a != null)
				{
					if (this.Document == null || (object)a != (object)this.Document.Styles.NoListOverrides)
					{
						return a.Style;
					}
				}
				return null;
			}
			set
			{
				this.CheckStyleSetting(value);
				// On an attached format, null or NoListStyle maps to the document's shared
				// NoListOverrides; otherwise a new overrides object wraps the value, which can be
				// null when detached.
				ApplyStyle((this.Document != null && (value == null || (object)value == (object)this.Document.Styles.NoListStyle)) ? this.Document.Styles.NoListOverrides : new ListStyleOverrides(value));
			}
		}
		public bool IsList
		{
			get
			{
				return this.Style != null;
			}
		}
		public int ListLevelNumber
		{
			get
			{
				return innerFormat.GetLevelNumber();
			}
			set
			{
				// Valid levels are 0 through 8.
				if (value < 0 || value > 8)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865350152));
				}
				innerFormat.SetLevelNumber(value);
			}
		}
		public ListLevelFormat ListLevelFormat
		{
			get
			{
				return GetLevelFormat(ListLevelNumber);
			}
		}
		internal ListLevelFormat GetLevelFormat(int a)
		{
			ListStyleOverrides b = GetStyleOverrides();
			if (b == null)
			{
				return null;
			}
			return b.GetLevelFormats()[a];
		}
		internal void ReplaceFormat(FormatState a)
		{
			Format.ReplaceInner<ListFormatState, FormatState>(a, ref innerFormat);
		}
		public ListFormat Clone(bool cloneNumberingDefinitionInstance = false)
		{
			ListFormatState a = innerFormat.GetState().CloneWith(cloneNumberingDefinitionInstance);
			// The copy is detached from any document.
			a.SetDocument(null);
			return new ListFormat(a);
		}
		protected override DocumentModel DocumentCore
		{
			get
			{
				return innerFormat.GetState().GetDocument();
			}
		}
		public override void ClearFormatting()
		{
			innerFormat.Reset(null);
		}
		public override string ToString()
		{
			return string.Format((IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865350608), (object)ListLevelNumber, (object)this.Style);
		}
		public override bool Equals(object obj)
		{
			ListFormat a = obj as ListFormat;
			return (object)a != null && this == a;
		}
		public override int GetHashCode()
		{
			return innerFormat.GetHashCode();
		}
		/// <summary>
		/// Equal when both are null, when they are the same object, or when they share the same
		/// inner format state reference.
		/// </summary>
		public static bool operator ==(ListFormat first, ListFormat second)
		{
			return (object)first == (object)second || ((object)first != null && (object)second != null && (object)first.innerFormat == (object)second.innerFormat);
		}
		public static bool operator !=(ListFormat first, ListFormat second)
		{
			return !(first == second);
		}
	}
}
