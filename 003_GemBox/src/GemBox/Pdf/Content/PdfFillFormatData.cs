using System;
using System.Diagnostics;
using GemBox.Pdf.Content.Colors;

// <summary>
// Represents PDF fill content formatting, i.e. fill color and alpha which are set by non-stroking
// operators in PDF content.
// </summary>
namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Fill color and alpha set by non-stroking operators; the color space and value are kept as
	/// two fields and change together.
	/// </summary>
	internal sealed class PdfFillFormatData : PdfFormatData<PdfFillFormatData>
	{
		[Flags]
		internal enum Entries
		{
			None = 0,
			Color = 1,
			Alpha = 2,
		}

		// Represents the initial fill format data.
		public static readonly PdfFillFormatData Initial = new PdfFillFormatData
		{
			colorSpace = PdfDeviceGrayColorSpace.Instance,
			colorValue = PdfDeviceGrayColorSpace.Instance.InitialValue,
			alpha = 1,
			entries = Entries.None,
			IsSealed = true,
		};

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfColorSpace colorSpace;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfColorValue colorValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double alpha;

		private Entries entries;

		private PdfFillFormatData()
		{
		}

		protected override PdfContentFormatTypes FormatTypes => PdfContentFormatTypes.Fill;

		/// <summary>
		/// Gets or sets color space of this <see cref="PdfFillFormatData"/>.
		/// </summary>
		/// <value>Color space of this <see cref="PdfFillFormatData"/>.</value>
		public PdfColorSpace ColorSpace
		{
			get => this.colorSpace;
			set
			{
				this.Set(ref this.colorSpace, value);
				this.entries |= Entries.Color;
			}
		}

		/// <summary>
		/// Gets or sets color value of this <see cref="PdfFillFormatData"/>.
		/// </summary>
		/// <value>Color value of this <see cref="PdfFillFormatData"/>.</value>
		public PdfColorValue ColorValue
		{
			get => this.colorValue;
			set
			{
				this.Set(ref this.colorValue, value);
				this.entries |= Entries.Color;
			}
		}

		/// <summary>
		/// Gets or sets alpha in this <see cref="PdfFillFormatData"/>.
		/// </summary>
		/// <value>Alpha in this <see cref="PdfFillFormatData"/>.</value>
		public double Alpha
		{
			get => this.alpha;
			set
			{
				this.Set(ref this.alpha, value);
				this.entries |= Entries.Alpha;
			}
		}

		public PdfColor Color
		{
			get => new PdfColor(this.colorSpace, this.colorValue);
			set
			{
				// Color space and value are assigned together so one never pairs with a value of
				// another space.
				this.Set(ref this.colorSpace, value.Space);
				this.colorValue = value.Value;
				this.entries |= Entries.Color;
			}
		}

		/// <summary>
		/// True for a value marked initial or one equal to its color space's initial value.
		/// </summary>
		public bool IsColorValueInitial => this.colorValue.IsInitial || this.colorValue.Equals(this.colorSpace.InitialValue);

		public bool IsSet(Entries entry)
		{
			return (this.entries & entry) != 0;
		}

		public bool IsNotSet(Entries entry)
		{
			return (this.entries & entry) == 0;
		}

		public void Set(Entries entry)
		{
			this.Set(ref this.entries, this.entries | entry);
		}

		/// <summary>
		/// Alpha uses the same comparer as the hash, so values it treats as equal also hash alike.
		/// </summary>
		protected override bool EqualsData(PdfFillFormatData other)
		{
			return this.entries == other.entries &&
				   this.colorSpace == other.colorSpace &&
				   PdfDoubleComparer.Default.Equals(this.alpha, other.alpha) &&
				   this.colorValue.Equals(other.colorValue);
		}

		/// <summary>
		/// Hashes the same members that EqualsData compares.
		/// </summary>
		protected override void AddHashCodes(ref HashCode hashCode)
		{
			hashCode.Add(this.colorSpace.GetHashCode());
			this.colorValue.AddHashCodes(ref hashCode);
			hashCode.Add(PdfDoubleComparer.Default.GetHashCode(this.alpha));
			hashCode.Add(this.entries.GetHashCode());
		}

		protected override void CloneDeepMembers(PdfCloneContext context)
		{
			if (context is null) return;
			// Space and value are cloned as a pair so they stay consistent.
			PdfColor.Clone(ref this.colorSpace, ref this.colorValue, context);
		}
	}
}
