using System;
using System.Diagnostics;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

// <summary>
// Represents PDF device independent content formatting, i.e. graphics state parameters which
// are independent of the output device.
// </summary>
namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Device-independent graphics state parameters of page content; sealed instances are shared
	/// through the format cache, so they are only changed before sealing.
	/// </summary>
	internal sealed class PdfDeviceIndependentFormatData : PdfFormatData<PdfDeviceIndependentFormatData>
	{
		/// <summary>
		/// Bit flags recording which parameters were explicitly assigned; values must stay distinct
		/// powers of two so they can be combined.
		/// </summary>
		[Flags]
		internal enum Entries
		{
			None = 0,
			RenderingIntent = 1,
			BlendMode = 2,
			SoftMask = 4,
			AlphaSource = 8,
			BlackPointCompensation = 16,
		}

		/// <summary>
		/// Shared interned name, also used as the initial black point compensation value.
		/// </summary>
		public static readonly PdfName DefaultName = PdfName.Intern("Default");

		/// <summary>
		/// Starting state with no entry flagged as set; sealed so the cache returns it as it is and
		/// shares it.
		/// </summary>
		public static readonly PdfDeviceIndependentFormatData Initial = new PdfDeviceIndependentFormatData
		{
			renderingIntent = PdfEnum.GetName(PdfColorRenderingIntentType.RelativeColorimetric),
			blendMode = PdfName.Intern("Normal"),
			softMask = PdfName.Intern("None"),
			alphaSource = default,
			blackPointCompensation = DefaultName,
			entries = Entries.None,
			IsSealed = true,
		};

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfName renderingIntent;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfName blackPointCompensation;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfBasicObject blendMode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfBasicObject softMask;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool alphaSource;

		/// <summary>
		/// Part of equality and hashing, so an explicitly set value differs from the same value
		/// left at its initial default.
		/// </summary>
		private Entries entries;

		private PdfDeviceIndependentFormatData()
		{
		}

		protected override PdfContentFormatTypes FormatTypes => PdfContentFormatTypes.DeviceIndependent;

		/// <summary>
		/// Gets or sets the rendering intent of this <see cref="PdfDeviceIndependentFormatData"/>.
		/// </summary>
		/// <value>The rendering intent of this <see cref="PdfDeviceIndependentFormatData"/>.</value>
		public PdfName RenderingIntent
		{
			get => this.renderingIntent;
			set
			{
				// Assigning marks the entry as set even when the value does not change.
				this.Set(ref this.renderingIntent, value);
				this.entries |= Entries.RenderingIntent;
			}
		}

		/// <summary>
		/// Gets or sets the blend mode of this <see cref="PdfDeviceIndependentFormatData"/>.
		/// </summary>
		/// <value>The blend mode of this <see cref="PdfDeviceIndependentFormatData"/>.</value>
		public PdfBasicObject BlendMode
		{
			get => this.blendMode;
			set
			{
				this.Set(ref this.blendMode, value);
				this.entries |= Entries.BlendMode;
			}
		}

		/// <summary>
		/// Gets or sets the soft mask of this <see cref="PdfDeviceIndependentFormatData"/>.
		/// </summary>
		/// <value>The soft mask of this <see cref="PdfDeviceIndependentFormatData"/>.</value>
		public PdfBasicObject SoftMask
		{
			get => this.softMask;
			set
			{
				this.Set(ref this.softMask, value);
				this.entries |= Entries.SoftMask;
			}
		}

		/// <summary>
		/// Gets or sets a flag specifying whether the current soft mask and alpha constant parameters are to be
		/// interpreted as shape or as opacity values of this <see cref="PdfDeviceIndependentFormatData"/>.
		/// </summary>
		/// <value>
		/// <see langword="true"/> to specify that the current soft mask and alpha constant parameters are to be
		/// interpreted as shape values; <see langword="false"/> to specify that
		/// they are to be interpreted as opacity values.
		/// </value>
		public bool AlphaSource
		{
			get => this.alphaSource;
			set
			{
				this.Set(ref this.alphaSource, value);
				this.entries |= Entries.AlphaSource;
			}
		}

		/// <summary>
		/// Gets or sets the black point compensation of this <see cref="PdfDeviceIndependentFormatData"/>.
		/// </summary>
		/// <value>
		/// The black point compensation of this <see cref="PdfDeviceIndependentFormatData"/>.
		/// </value>
		public PdfName BlackPointCompensation
		{
			get => this.blackPointCompensation;
			set
			{
				this.Set(ref this.blackPointCompensation, value);
				this.entries |= Entries.BlackPointCompensation;
			}
		}

		/// <summary>
		/// True when any bit of the given flags is set; with None this is always false.
		/// </summary>
		public bool IsSet(Entries entry)
		{
			return (this.entries & entry) != 0;
		}

		/// <summary>
		/// True only when none of the given bits is set; with None this is always true.
		/// </summary>
		public bool IsNotSet(Entries entry)
		{
			return (this.entries & entry) == 0;
		}

		/// <summary>
		/// Marks entries as set without changing their values.
		/// </summary>
		public void Set(Entries entry)
		{
			this.Set(ref this.entries, this.entries | entry);
		}

		/// <summary>
		/// Must compare exactly the fields hashed in AddHashCodes, or cache lookups stop finding
		/// equal states.
		/// </summary>
		protected override bool EqualsData(PdfDeviceIndependentFormatData other)
		{
			return this.alphaSource == other.alphaSource &&
				   this.entries == other.entries &&
				   this.renderingIntent.Equals(other.renderingIntent) &&
				   this.blackPointCompensation.Equals(other.blackPointCompensation) &&
				   this.blendMode.Equals(other.blendMode) &&
				   this.softMask.Equals(other.softMask);
		}

		protected override void AddHashCodes(ref HashCode hashCode)
		{
			hashCode.Add(this.renderingIntent.GetHashCode());
			hashCode.Add(this.blendMode.GetHashCode());
			hashCode.Add(this.softMask.GetHashCode());
			hashCode.Add(this.alphaSource.GetHashCode());
			hashCode.Add(this.blackPointCompensation.GetHashCode());
			hashCode.Add(this.entries.GetHashCode());
		}

		/// <summary>
		/// A null context leaves blend mode and soft mask shared with the source.
		/// </summary>
		protected override void CloneDeepMembers(PdfCloneContext context)
		{
			if (context is null)
				return;

			// Only container objects are replaced through the context; simple values such as names
			// stay shared.
			CloneField(ref this.blendMode, context);
			CloneField(ref this.softMask, context);
		}
	}
}
