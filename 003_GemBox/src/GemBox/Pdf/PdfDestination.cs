/*
 * Presents a PDF destination array as typed properties: index 0 holds a page dictionary or a page
 * number, index 1 holds the view-type name, and indexes 2 and up hold the numbers that view type
 * uses. Each wrapper registers itself as its array's AttachedObject, so FromArray returns the same
 * wrapper for the same array. A destination can come from an array, from a dictionary's D entry,
 * or from a name or string resolved through the document. SetView writes the view type first and
 * resizes the array; Left, Top, Right, Bottom and Zoom then find their slot through GetArrayIndex
 * and the current ViewType.
 */
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Pdf
{
	internal sealed class PdfDestination : PdfObject
	{
		/// <summary>
		/// Used only by the Page setter; it stores the page dictionary as an indirect value.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo PageItemInfo =
			new PdfArrayItemInfo(PdfValueTypes.Dictionary, 374, PdfValueOptions.Indirect);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo PageNumberItemInfo =
			new PdfArrayItemInfo(PdfValueTypes.Number, 374, PdfValueOptions.Required);

		/// <summary>
		/// Index 0 is read with this descriptor, which accepts either form; Page and PageNumber
		/// then each return null when the other form is present.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo PageOrPageNumberItemInfo =
			new PdfArrayItemInfo(PdfValueTypes.Number | PdfValueTypes.Dictionary, 374, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo ViewTypeItemInfo =
			new PdfArrayItemInfo(PdfValueTypes.Name, 374, PdfValueOptions.Required);

		/// <summary>
		/// Null is accepted so that an unspecified coordinate can be kept as a PDF null in its
		/// slot.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo NumericValueItemInfo =
			new PdfArrayItemInfo(PdfValueTypes.Null | PdfValueTypes.Number, 374, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo DEntryInfo =
			new PdfDictionaryEntryInfo("D", PdfValueTypes.Array, 375, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly PdfArray array;

		internal override PdfBasicCollection Source => this.array;

		internal override PdfDictionary? Dictionary => null;

		/// <summary>
		/// Names the optional numeric slots; which array index each one uses depends on the view
		/// type.
		/// </summary>
		private enum ValueType
		{
			Left,
			Bottom,
			Right,
			Top,
			Zoom
		}

		internal static PdfDestination Create()
		{
			// 6 equals the longest layout, FitRectangle: page, view type and four coordinates.
			// Count 2 leaves only the page and view-type slots.
			var destArray = PdfArray.Create(6);
			destArray.Count = 2;

			var destination = new PdfDestination(destArray);
			destination.Initialize();

			return destination;
		}

		/// <summary>
		/// Returns null for objects that are neither an array nor a dictionary, and for a
		/// dictionary that has no D entry.
		/// </summary>
		internal static PdfDestination? FromArrayOrDictionary(PdfBasicObject obj)
		{
			switch (obj.ObjectType)
			{
				case PdfBasicObjectType.Array:
					return PdfDestination.FromArray((PdfArray)obj);

				case PdfBasicObjectType.Dictionary:
					var dict = (PdfDictionary)obj;
					var destArray = (PdfArray?)dict[PdfDestination.DEntryInfo];
					if (destArray == null)
						return null;

					return PdfDestination.FromArray(destArray);

				default:
					return null; // Invalid destination value.
			}
		}

		/// <summary>
		/// Returns null when obj or document is null or obj is not a name or string. A PdfName is
		/// resolved through document.GetDestination and a PdfString through the Names.Destinations
		/// tree.
		/// </summary>
		internal static PdfDestination? FromNameOrString(PdfBasicObject? obj, PdfDocument? document)
		{
			if (obj == null || document == null)
				return null;

			PdfDestination? destination;

			switch (obj.ObjectType)
			{
				case PdfBasicObjectType.Name:
					// Try to get named destination.
					destination = document.GetDestination((PdfName)obj);
					break;

				case PdfBasicObjectType.String:
					// Try to get named destination.
					destination = document.Names.Destinations[(PdfString)obj];
					break;

				default:
					destination = null;
					break;
			}

			if (destination != null)
				destination.array.SetShallowReadOnlyDirect();

			return destination;
		}

		internal static PdfDestination FromArray(PdfArray array)
		{
			// Reuses the wrapper already attached to this array; otherwise the constructor creates
			// one and attaches it.
			return (PdfDestination?)array.AttachedObject ?? new PdfDestination(array);
		}

		internal PdfDestination(PdfArray array)
		{
			this.array = array;
			this.array.AttachedObject = this;
		}

		public PdfPage? Page
		{
			get => (this.array[0, PdfDestination.PageOrPageNumberItemInfo] as PdfDictionary)
				?.GetOrCreateAttachedObject<PdfPage>();
			[param: DisallowNull]
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				// Writing the dictionary to slot 0 replaces a page number that was there.
				this.array[0, PdfDestination.PageItemInfo] = value.Dictionary;
			}
		}

		public int? PageNumber
		{
			get => (this.array[0, PdfDestination.PageOrPageNumberItemInfo] as PdfInteger)?.Value;
			set
			{
				// Null and negative values are rejected; zero is accepted.
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(value), "Argument is less than zero.");

				this.array[0, PdfDestination.PageNumberItemInfo] = PdfInteger.Create(value.Value);
			}
		}

		public PdfDestinationViewType ViewType
		{
			get => PdfEnum.GetEnum<PdfDestinationViewType>((PdfName)this.array[1, PdfDestination.ViewTypeItemInfo])!.Value;
			// Private so that the view type changes only through SetView, which also sets the
			// array length to match.
			private set => this.array[1, PdfDestination.ViewTypeItemInfo] = PdfEnum.GetName(value);
		}

		public double? Left
		{
			get => this.GetArrayValue(ValueType.Left);
			set => this.SetArrayValue(ValueType.Left, value);
		}

		public double? Top
		{
			get => this.GetArrayValue(ValueType.Top);
			set => this.SetArrayValue(ValueType.Top, value);
		}

		public double? Right
		{
			get => this.GetArrayValue(ValueType.Right);
			set => this.SetArrayValue(ValueType.Right, value);
		}

		public double? Bottom
		{
			get => this.GetArrayValue(ValueType.Bottom);
			set => this.SetArrayValue(ValueType.Bottom, value);
		}

		public double? Zoom
		{
			get => this.GetArrayValue(ValueType.Zoom);
			set => this.SetArrayValue(ValueType.Zoom, value);
		}

		public void SetView(PdfDestinationViewType viewType, params double?[] parameters)
		{
			// FitRectangle needs 4 values: parameters must hold exactly 4, Count becomes 2 + 4 =
			// 6, and the values go to indexes 2 through 5. FitPage needs none, so null or an empty
			// array is accepted.
			int valueCount = PdfDestination.GetValueCount(viewType);
			if (valueCount > 0 && parameters == null)
				throw new ArgumentNullException(nameof(parameters));

			if (parameters != null && parameters.Length != valueCount)
				throw new ArgumentException(Messages.InvalidPdfDestinationParameters(viewType), nameof(parameters));

			// This order matters: the property setters below find their index through the new
			// ViewType and write to slots that exist only after Count is set.
			this.ViewType = viewType;
			this.array.Count = 2 + valueCount; // 2 minimal values - PdfDestination.PageOrPageNumberItemInfo and ViewType.

			switch (viewType)
			{
				case PdfDestinationViewType.LeftTopZoom:
					this.Left = parameters![0];
					this.Top = parameters[1];
					this.Zoom = parameters[2];
					break;

				case PdfDestinationViewType.FitPageHorizontal:
				case PdfDestinationViewType.FitContentHorizontal:
					this.Top = parameters![0];
					break;

				case PdfDestinationViewType.FitPageVertical:
				case PdfDestinationViewType.FitContentVertical:
					this.Left = parameters![0];
					break;

				case PdfDestinationViewType.FitRectangle:
					this.Left = parameters![0];
					this.Bottom = parameters[1];
					this.Right = parameters[2];
					this.Top = parameters[3];
					break;

				case PdfDestinationViewType.FitPage:
				case PdfDestinationViewType.FitContent:
				// Unlisted view types also end up here and leave only the two fixed entries.
				default:
					break; // No additional values.
			}
		}

		public override string ToString()
		{
			string str = string.Empty;
			// The page-number prefix appears only when slot 0 holds a number, not a page
			// dictionary.
			if (this.PageNumber.HasValue)
				str = GemBox.Messages.Format("PageNumber = {0}, ", new object[] { this.PageNumber });

			str += GemBox.Messages.Format("ViewType = {0}", new object[] { this.ViewType });

			switch (this.ViewType)
			{
				case PdfDestinationViewType.FitRectangle:
					str += GemBox.Messages.Format(", Left = {0}, Bottom = {1}, Right = {2}, Top = {3}", new object[] { this.Left, this.Bottom, this.Right, this.Top });
					break;
				case PdfDestinationViewType.LeftTopZoom:
					str += GemBox.Messages.Format(", Left = {0}, Top = {1}, Zoom = {2}", new object[] { this.Left, this.Top, this.Zoom });
					break;
				case PdfDestinationViewType.FitPageVertical:
				case PdfDestinationViewType.FitContentVertical:
					str += GemBox.Messages.Format(", Left = {0}", new object[] { this.Left });
					break;
				case PdfDestinationViewType.FitPageHorizontal:
				case PdfDestinationViewType.FitContentHorizontal:
					str += GemBox.Messages.Format(", Top = {0}", new object[] { this.Top });
					break;
			}

			return str;
		}

		/// <summary>
		/// Returns null both when the current view type has no slot for valueType and when the slot
		/// holds a PDF null; for example Zoom under FitRectangle gets index -1 and yields null.
		/// </summary>
		private double? GetArrayValue(ValueType valueType)
		{
			int index = PdfDestination.GetArrayIndex(this.ViewType, valueType);
			if (index < 0)
				return null;

			return (this.array[index, PdfDestination.NumericValueItemInfo] as PdfNumber)?.Value;
		}

		private void SetArrayValue(ValueType valueType, double? value)
		{
			int index = PdfDestination.GetArrayIndex(this.ViewType, valueType);
			if (index >= 0)
			{
				// FitRectangle needs all four coordinates, so null is rejected there; other view
				// types store null as a PDF null.
				if (this.ViewType == PdfDestinationViewType.FitRectangle && value == null)
					throw new ArgumentNullException(nameof(value));

				this.array[index, PdfDestination.NumericValueItemInfo] = value == null ? PdfBasicObject.Null : PdfNumber.Create((double)value);
			}
			else
			{
				// Setting a value the view type does not use throws, for example Left while the
				// view type is FitPageHorizontal.
				throw new InvalidOperationException(Messages.InvalidPdfDestinationValue(PdfDestination.GetValueTypeString(valueType), this.ViewType));
			}
		}

		/// <summary>
		/// Number of values that follow the page and view-type entries; SetView uses it to check
		/// parameters and set the array length.
		/// </summary>
		private static int GetValueCount(PdfDestinationViewType viewType)
		{
			switch (viewType)
			{
				case PdfDestinationViewType.LeftTopZoom:
					return 3;
				case PdfDestinationViewType.FitPageHorizontal:
				case PdfDestinationViewType.FitPageVertical:
				case PdfDestinationViewType.FitContentHorizontal:
				case PdfDestinationViewType.FitContentVertical:
					return 1;
				case PdfDestinationViewType.FitRectangle:
					return 4;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Returns -1 when the view type has no such value. Examples: LeftTopZoom with Zoom gives
		/// 4, FitRectangle with Top gives 5, FitPageHorizontal with Top gives 2.
		/// </summary>
		private static int GetArrayIndex(PdfDestinationViewType viewType, ValueType valueType)
		{
			switch (viewType)
			{
				case PdfDestinationViewType.LeftTopZoom:
					switch (valueType)
					{
						case ValueType.Left:
							return 2;
						case ValueType.Top:
							return 3;
						case ValueType.Zoom:
							return 4;
						default:
							return -1;
					}

				case PdfDestinationViewType.FitPageHorizontal:
				case PdfDestinationViewType.FitContentHorizontal:
					return valueType == ValueType.Top ? 2 : -1;

				case PdfDestinationViewType.FitPageVertical:
				case PdfDestinationViewType.FitContentVertical:
					return valueType == ValueType.Left ? 2 : -1;

				case PdfDestinationViewType.FitRectangle:
					switch (valueType)
					{
						case ValueType.Left:
							return 2;
						case ValueType.Bottom:
							return 3;
						case ValueType.Right:
							return 4;
						case ValueType.Top:
							return 5;
						default:
							return -1;
					}

				default:
					return -1;
			}
		}

		/// <summary>
		/// Gives the member's name for the error message thrown by SetArrayValue.
		/// </summary>
		private static string GetValueTypeString(ValueType value)
		{
			switch (value)
			{
				case ValueType.Left:
					return nameof(ValueType.Left);
				case ValueType.Bottom:
					return nameof(ValueType.Bottom);
				case ValueType.Right:
					return nameof(ValueType.Right);
				case ValueType.Top:
					return nameof(ValueType.Top);
				case ValueType.Zoom:
					return nameof(ValueType.Zoom);
				default:
					return value.ToString();
			}
		}
	}
}
