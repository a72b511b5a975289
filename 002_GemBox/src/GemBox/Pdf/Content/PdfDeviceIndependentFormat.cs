/*
 * Exposes a fixed set of settings stored on one IGraphicsState, reading and writing only through
 * that state's accessors. BlendMode and ColorSpace convert between typed values and raw PDF
 * objects. Their setters resolve the object against the state's context before storing it. The
 * static CopyFormat overloads copy this group from one state to another, or reset it to
 * ExtGState.DefaultState when the source is null.
 */
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;
#pragma warning disable CS1591

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Provides operations for settings common to all the color or image representations. This class cannot be inherited.
	/// </summary>
	public sealed class PdfDeviceIndependentFormat
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IGraphicsState state;

		internal PdfDeviceIndependentFormat(IGraphicsState entry)
			=> state = entry;

		#region Methods

		internal PdfObjectKey GetFormatData()
			=> state.GetTextMatrix();

		/// <summary>
		/// Rejects a key whose ResolveName() is null with ArgumentNullException before anything is
		/// written to the state.
		/// </summary>
		internal void SetFormatData(PdfObjectKey value)
		{
			var entry = state;

			if (value.ResolveName() is null)
				throw new ArgumentNullException(nameof(value));

			entry.SetTextMatrix(value);
		}

		#endregion

		/// <summary>
		/// Defines the blend mode.
		/// </summary>
		public PdfBlendMode BlendMode
		{
			// The getter converts the stored object with BlendModeConverter. The setter maps the
			// enum to an object with EnumHelper, and SetBlendModeObject resolves it for the
			// state's context.
			get => BlendModeConverter.aijp(GetBlendModeObject());
			set => SetBlendModeObject(EnumHelper.ayvo<PdfBlendMode>(value));
		}

		#region Methods

		internal GemBox.Pdf.Objects.PdfBasicObject GetBlendModeObject()
			=> state.GetColorSpaceObject();

		internal void SetBlendModeObject(GemBox.Pdf.Objects.PdfBasicObject value)
			=> state.SetColorSpaceObject(PdfContentExtensions.ResolveForContext(value, state));

		#endregion

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal SoftMask ColorSpace
		{
			get => SoftMask.aben(GetColorSpaceObject());
			// Assigning null stores SoftMask.abeg rather than a null object.
			set => SetColorSpaceObject(value?.GetDictionary() ?? SoftMask.abeg);
		}

		#region Methods

		internal GemBox.Pdf.Objects.PdfBasicObject GetColorSpaceObject()
			=> state.__n9b79b6d7c93ffdeb3d6dc5ca();

		internal void SetColorSpaceObject(GemBox.Pdf.Objects.PdfBasicObject value)
			=> state.SetPatternObject(PdfContentExtensions.ResolveForContext(value, state));

		#endregion

		#region Methods

		internal bool GetBooleanValue()
			=> state.GetObjectFlag();

		internal void SetBooleanValue(bool value)
			=> state.SetObjectFlag(value);

		#endregion

		#region Methods

		internal GemBox.Pdf.Objects.PdfName GetNameValue()
			=> state.GetResourceName();

		/// <summary>
		/// A null name throws ArgumentNullException, so the state never receives null here.
		/// </summary>
		internal void SetNameValue(GemBox.Pdf.Objects.PdfName value)
			=> state.SetResourceName(value ?? throw new ArgumentNullException(nameof(value)));

		#endregion

		#region Methods

		/// <summary>
		/// When both states share a document, b's value is resolved directly. When the documents
		/// differ, it is converted through documentA.bpbr(documentB) so it belongs to a's document.
		/// A null b resets a to ExtGState.DefaultState.
		/// </summary>
		internal static void CopyFormat(IGraphicsState a, IGraphicsState b)
		{
			ExtGState softMask;

			if (b is not null)
			{
				var documentA = a.__ne2956424da387b4027480213();
				var documentB = b.__ne2956424da387b4027480213();

				if (!ReferenceEquals(documentA, documentB))
					softMask = b.__n67d2551af3d1e1f1c4023515().GetLine().__n894678b78fea103dbd1a9e73(documentA.bpbr(documentB));
				else
					softMask = GraphicsStateExtensions.ResolveTransparencyState(b);
			}
			else
			{
				softMask = ExtGState.DefaultState;
			}

			a.SetTextRenderMode(softMask);
		}

		/// <summary>
		/// A null format passes a null state, so a is reset to the default.
		/// </summary>
		internal static void CopyFormat(IGraphicsState a, PdfDeviceIndependentFormat b)
			=> CopyFormat(a, b?.state);

		#endregion

	} // PdfDeviceIndependentFormat
} // GemBox.Pdf.Content
