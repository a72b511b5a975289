/*
 * Supplies theme-level line format defaults as a view over a LineFormatData value that is reached
 * through delegates. When no getter or setter is passed, the value lives in the private valueData
 * field. Reads go through ValueData. Writes of the whole value, its dash list, its dash type and
 * its nested line style are routed through ComplementaryData.Set, which receives this object and
 * its AllLineFormatStyles: the host value followed by any items from getValueItems. The nested
 * LineStyle is built over the same sources and projects each LineFormatData to its LineStyle.
 */
namespace GemBox.Spreadsheet
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using GemBox.Spreadsheet.Drawing;
	using GemBox.DrawingML;
	using GemBox.Spreadsheet.Internal;

	partial class Theme
	{
		#region DefaultLineFormatStyle (class)

		internal sealed class DefaultLineFormatStyle : ILineFormatDefaults, IComplementaryData<LineFormatData>, IValueAccessor<LineFormatData>
		{
			#region Fields

			private readonly Func<LineFormatData> getValueData;
			private readonly Action<LineFormatData> setValueData;
			private readonly Func<IEnumerable<LineFormatData>> getValueItems;
			private LineFormatData valueData;

			#endregion

			#region Constructors

			public DefaultLineFormatStyle(SerializationContext context = null, Func<IEnumerable<LineFormatData>> getValueItems = null, Func<LineFormatData> getValueData = null, Action<LineFormatData> setValueData = null)
			{
				this.getValueItems = getValueItems;
				// The default getter and setter read and write valueData at call time, so the
				// object works on its own without outside storage.
				this.getValueData = getValueData ?? (() => this.valueData);
				this.setValueData = setValueData ?? (value => this.valueData = value);
				// The nested style gets an items source only when this one has one; its getter
				// returns null when ValueData is null, and its writes set LineStyle on
				// LineFormatData through this object.
				this.LineStyle = new LineFormatStyle.DefaultLineFormatStyle(context, getValueItems != null ? () => this.AllLineFormatStyles.Select(item => item?.LineStyle) : default(Func<IEnumerable<LineFormatStyle>>),
					() => this.ValueData?.LineStyle, value => ComplementaryData.Set<LineFormatData, LineFormatStyle>(this, (data, style) => data.LineStyle = style, value), null);
			}

			#endregion

			#region Properties

			private LineFormatStyle.DefaultLineFormatStyle LineStyle { get; }

			private LineFormatData ValueData
			{
				get => this.getValueData();
				set => this.setValueData(value);
			}

			private IEnumerable<LineFormatData> AllLineFormatStyles
			{
				get
				{
					var hostItem = this.ValueData;
					// The host value is yielded first even when it is null; extra items follow
					// only if getValueItems was given.
					yield return hostItem;

					if (this.getValueItems != null)
						foreach (var item in this.getValueItems())
							yield return item;
				}
			}

			ILineStyleDefaults ILineFormatDefaults.LineStyle => this.LineStyle;

			ILineFormatStyle ILineFormatDefaults.LineFormat => this;

			LineFormatData IValueAccessor<LineFormatData>.Value
			{
				get => this.ValueData;
				set => this.ValueData = value;
			}

			IEnumerable<LineFormatData> IComplementaryData<LineFormatData>.AllValues => this.AllLineFormatStyles;

			bool IComplementaryData<LineFormatData>.IsAtomic => false;

			IComplementaryParent<LineFormatData> IComplementaryData<LineFormatData>.Parent => null;

			List<PresetDash> IValueAccessor<List<PresetDash>>.Value
			{
				get => this.ValueData?.Dashes;
				set => ComplementaryData.Set<LineFormatData, List<PresetDash>>(this, LineFormatData.DashesSet, value);
			}

			/// <summary>
			/// Unlike the whole LineFormatData, the dash list is marked atomic for
			/// ComplementaryData.Set.
			/// </summary>
			bool IComplementaryData<List<PresetDash>>.IsAtomic => true;

			IComplementaryParent<List<PresetDash>> IComplementaryData<List<PresetDash>>.Parent => null;

			#endregion

			#region Methods

			void IComplementaryData<LineFormatData>.Set<TValue>(Action<LineFormatData, TValue> setter, TValue value)
			{
				ComplementaryData.Set<LineFormatData, TValue>(this, setter, value);
			}

			void ILineFormatStyle.SetDashType(DashType? value)
			{
				ComplementaryData.Set<LineFormatData, DashType?>(this, LineFormatData.DashTypeSet, value);
			}

			void IComplementaryData<List<PresetDash>>.Set<TValue>(Action<List<PresetDash>, TValue> setter, TValue value)
			{
				ComplementaryData.Set<List<PresetDash>, TValue>(this, setter, value);
			}

			#endregion
		}

		#endregion
	}
}
