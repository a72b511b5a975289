/*
 * Maps the icon enums of sticky-note, file-attachment, sound and stamp annotations to
 * PdfAppearanceName values and supplies, per name, a size and an appearance form. Each name
 * indexes a static table whose entries hold up to three per-trigger loaders. A loader copies a
 * template form out of the shared PdfResources.Document into the target document and may recolor
 * it. It can also cache the copy in that document's Appearances name tree under a key that embeds
 * the requested color. ToTransparentAppearance separately wraps any form in a transparency group
 * drawn at a given opacity.
 */
using System;
using System.Globalization;
using System.Text;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Annotations
{
	internal static class PdfAppearanceNames
	{
		/// <summary>
		/// Each First/Last pair bounds one contiguous run of PdfAppearanceName values; ToName
		/// computes names by offset from First, so each run must stay contiguous and in the same
		/// order as its icon enum.
		/// </summary>
		private const PdfAppearanceName StickyNoteFirst = PdfAppearanceName.StickyNoteCheckmark;
		private const PdfAppearanceName StickyNoteLast = PdfAppearanceName.StickyNoteUpLeftArrow;
		private const PdfAppearanceName FileAttachmentFirst = PdfAppearanceName.FileAttachmentGraph;
		private const PdfAppearanceName FileAttachmentLast = PdfAppearanceName.FileAttachmentTag;
		private const PdfAppearanceName SoundFirst = PdfAppearanceName.SoundEar;
		private const PdfAppearanceName SoundLast = PdfAppearanceName.SoundSound;
		private const PdfAppearanceName StampFirst = PdfAppearanceName.StampApproved;
		private const PdfAppearanceName StampLast = PdfAppearanceName.StampDynamicConfidential;
		/// <summary>
		/// Used only by IsDynamicStamp; this run ends on the same value as StampLast.
		/// </summary>
		private const PdfAppearanceName StampDynamicFirst = PdfAppearanceName.StampDynamicRevised;
		private const PdfAppearanceName StampDynamicLast = PdfAppearanceName.StampDynamicConfidential;

		/// <summary>
		/// Resource key the transparency group is given just before ToTransparentAppearance places
		/// it in the outer form.
		/// </summary>
		private static readonly PdfName MWFOFormName = PdfName.Intern("MWFOForm");
		private static readonly PdfName FormName = PdfName.Intern("Form");

		/// <summary>
		/// Indexed directly by (int)PdfAppearanceName, so row order must follow the enum's numeric
		/// order exactly, with the default entry occupying index 0. Each string is a key into the
		/// Appearances name tree of PdfResources.Document, and each size is what GetSize returns
		/// for that name.
		/// </summary>
		private static readonly PdfAppearanceNameInfo[] nameInfos = new PdfAppearanceNameInfo[]
		{
			new PdfAppearanceNameInfo(),

			// StickyNote
			new PdfAppearanceNameInfo(new PdfSize(19, 19), normalAppearanceName: "~icon+Check+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(20, 20), normalAppearanceName: "~icon+Checkmark+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(20, 20), normalAppearanceName: "~icon+Circle+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(24, 24), "~icon+Comment+255:209:0-ENU-0", "~icon+CommentSelected+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(19, 19), normalAppearanceName: "~icon+Cross+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(20, 20), normalAppearanceName: "~icon+CrossHairs+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(20, 20), normalAppearanceName: "~icon+Help+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(17, 20), normalAppearanceName: "~icon+Insert+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(13, 18), normalAppearanceName: "~icon+Key+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(13, 20), normalAppearanceName: "~icon+NewParagraph+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(18, 20), normalAppearanceName: "~icon+Note+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(20, 20), normalAppearanceName: "~icon+Paragraph+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(20, 20), normalAppearanceName: "~icon+RightArrow+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(20, 17), normalAppearanceName: "~icon+RightPointer+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(20, 19), normalAppearanceName: "~icon+Star+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(17, 20), normalAppearanceName: "~icon+UpArrow+255:209:0-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(17, 17), normalAppearanceName: "~icon+UpLeftArrow+255:209:0-ENU-0"),

			// FileAttachment
			new PdfAppearanceNameInfo(new PdfSize(20, 20), normalAppearanceName: "~icon+Graph+64:85:255-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(7, 17), normalAppearanceName: "~icon+Paperclip+64:85:255-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(14, 20), normalAppearanceName: "~icon+PushPin+64:85:255-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(20, 16), normalAppearanceName: "~icon+Tag+64:85:255-ENU-0"),

			// Sound
			new PdfAppearanceNameInfo(new PdfSize(19, 20), normalAppearanceName: "~icon+Ear+64:85:255-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(13, 18), normalAppearanceName: "~icon+Mic+64:85:255-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(20, 15), normalAppearanceName: "~icon+Speaker+64:85:255-ENU-0"),

			// Stamp
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "Approved-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "Experimental-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "NotApproved-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "AsIs-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "Expired-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "NotForPublicRelease-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "Confidential-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "Final-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "Sold-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "Departmental-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "ForComment-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "TopSecret-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "Draft-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(245.378, 64.53), normalAppearanceName: "ForPublicRelease-ENU-0"),

			// Dynamic stamps
			new PdfAppearanceNameInfo(new PdfSize(163.5, 49.5), normalAppearanceName: "SBApproved-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(218.622, 49.5), normalAppearanceName: "SBNotApproved-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(113.143, 49.748), normalAppearanceName: "SBDraft-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(97.798, 49.748), normalAppearanceName: "SBFinal-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(175.875, 49.5), normalAppearanceName: "SBCompleted-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(209.623, 49.5), normalAppearanceName: "SBConfidential-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(290.036, 49.553), normalAppearanceName: "SBForPublicRelease-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(346.036, 49.553), normalAppearanceName: "SBNotForPublicRelease-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(211.872, 49.5), normalAppearanceName: "SBForComment-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(91.035, 49.748), normalAppearanceName: "SBVoid-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(304.036, 49.552), normalAppearanceName: "SBPreliminaryResults-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(275, 49.553), normalAppearanceName: "SBInformationOnly-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(99.694, 30.337), normalAppearanceName: "SHWitness-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(99.694, 30.337), normalAppearanceName: "SHInitialHere-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(99.694, 30.337), normalAppearanceName: "SHSignHere-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(23.289, 20.452), normalAppearanceName: "SHAccepted-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(22.684, 22.659), normalAppearanceName: "SBRejected-ENU-0"),

			// Language-specific stamps
			new PdfAppearanceNameInfo(new PdfSize(127.470, 55.845), normalAppearanceName: "#DRevised-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(255.638, 55.109), normalAppearanceName: "#DReviewed-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(255.638, 55.109), normalAppearanceName: "#DReceived-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(255.637, 53.826), normalAppearanceName: "#DApproved-ENU-0"),
			new PdfAppearanceNameInfo(new PdfSize(163.278, 57.097), normalAppearanceName: "#DConfidential-ENU-0"),
		};

		/// <summary>
		/// Icon enum value 1 maps to the first name of the run; for example, value 3 gives offset
		/// 2, which is StickyNoteFirst + 2.
		/// </summary>
		public static PdfAppearanceName ToName(this PdfStickyNoteIcon value) =>
			ToName((int) value - 1, StickyNoteFirst, StickyNoteLast);
		public static PdfAppearanceName ToName(this PdfFileAttachmentIcon value) =>
			ToName((int) value - 1, FileAttachmentFirst, FileAttachmentLast);
		public static PdfAppearanceName ToName(this PdfSoundIcon value) =>
			ToName((int) value - 1, SoundFirst, SoundLast);
		public static PdfAppearanceName ToName(this PdfStampIcon value) =>
			ToName((int) value - 1, StampFirst, StampLast);
		/// <summary>
		/// Accepts offsets 0 through last minus first. With the four file-attachment names, offsets
		/// 0..3 pass, while offset 4, or an icon value of 0 (offset -1), yields Unknown.
		/// </summary>
		private static PdfAppearanceName ToName(int value, PdfAppearanceName first, PdfAppearanceName last)
		{
			if (value < 0 || value > ((int) last) - ((int) first))
				return PdfAppearanceName.Unknown;
			return (PdfAppearanceName) (((int) first) + value);
		}

		/// <summary>
		/// Inclusive range test on the enum's numeric value.
		/// </summary>
		public static bool IsDynamicStamp(this PdfAppearanceName value) =>
			value >= StampDynamicFirst && value <= StampDynamicLast;

		public static PdfSize GetSize(this PdfAppearanceName name) => nameInfos[(int) name].Size;

		/// <summary>
		/// Returns null when the name's entry has no separate form for the requested trigger.
		/// </summary>
		public static PdfForm GetAppearance(this PdfAppearanceName name, PdfDocument document,
			PdfColor? color = null, PdfAppearanceTrigger trigger = PdfAppearanceTrigger.Normal,
			bool cacheAppearance = true) => nameInfos[(int) name].GetAppearance(document, color, trigger, cacheAppearance);

		/// <summary>
		/// Builds two new forms of the same bounding-box size. The inner one is a transparency
		/// group that draws the original form, and the outer one draws that group with fill and
		/// stroke opacity set. Opacity applied to a group acts on the group's composited result, so
		/// overlapping shapes inside do not compound it.
		/// </summary>
		public static PdfForm ToTransparentAppearance(this PdfForm form, double opacity)
		{
			var document = form.Document;
			var size = form.BoundingBox.Size;

			var group = new PdfForm(document, size)
			{
				Group = PdfTransparencyGroupAttributes.Create(),
				ResourceKey = new PdfResourceKey(FormName)
			};

			// The original form becomes the group's only content.
			var groupContent = group.Content;
			groupContent.BeginEdit();
			groupContent.Elements.AddForm(form);
			groupContent.EndEdit(saveChanges: false);

			form = new PdfForm(document, size);

			// The key is changed only after the group's own content is built and before the group
			// is added to the outer form.
			group.ResourceKey = new PdfResourceKey(MWFOFormName);

			var content = form.Content;
			content.BeginEdit();

			// Opacity is set on the format of the element that draws the group, not inside the
			// group.
			var format = content.Elements.AddForm(group).Format;
			format.Fill.Opacity = opacity;
			format.Stroke.Opacity = opacity;

			content.EndEdit(saveChanges: false);

			return form;
		}

		/// <summary>
		/// Appearance data for one PdfAppearanceName: its size and up to three lazily loaded
		/// appearance sources.
		/// </summary>
		private struct PdfAppearanceNameInfo
		{
			public readonly PdfSize Size;
			private readonly AppearanceTriggerInfo[] triggerInfos;

			public PdfAppearanceNameInfo(PdfSize size, string normalAppearanceName, string rolloverAppearanceName = null,
				string downAppearanceName = null)
			{
				Size = size;
				// Slots are ordered normal, rollover, down and are read by (int)trigger, so the
				// trigger values must be 0, 1 and 2 in that order. A rollover or down name that is
				// missing or equal to the normal name leaves its slot null, so only the normal
				// form is kept for it.
				triggerInfos = new AppearanceTriggerInfo[3]
				{
					new AppearanceTriggerInfo(normalAppearanceName),
					(rolloverAppearanceName == null || rolloverAppearanceName == normalAppearanceName) ? null
						: new AppearanceTriggerInfo(rolloverAppearanceName),
					(downAppearanceName == null || downAppearanceName == normalAppearanceName) ? null
						: new AppearanceTriggerInfo(downAppearanceName)
				};
			}

			/// <summary>
			/// The null-conditional returns null for an empty slot; for example, only the Comment
			/// sticky note has a rollover form.
			/// </summary>
			public PdfForm GetAppearance(PdfDocument document, PdfColor? color, PdfAppearanceTrigger trigger,
				bool cacheAppearance) => triggerInfos[(int) trigger]?.GetAppearance(document, color, cacheAppearance);

			/// <summary>
			/// Loads one named template from the resource document and produces per-document
			/// copies, optionally recolored.
			/// </summary>
			private sealed class AppearanceTriggerInfo
			{
				private readonly string key;
				/// <summary>
				/// These three are filled together by GetTemplateAppearance on first use and then
				/// shared by all documents.
				/// </summary>
				private PdfForm templateAppearance;
				private bool templateHasColor;
				private ColorRgb templateColorRgb;

				public AppearanceTriggerInfo(string key)
				{
					this.key = key;
				}

				/// <summary>
				/// A color counts only if it converts to device RGB; otherwise the template's own
				/// color is kept.
				/// </summary>
				public PdfForm GetAppearance(PdfDocument document, PdfColor? color, bool cacheAppearance)
				{
					ColorRgb colorRgb = default;
					var hasColor = color != null && ColorRgb.TryCreate(color.Value, out colorRgb);
					PdfForm result;

					if (cacheAppearance)
					{
						// With caching, the key includes the requested RGB, so each document holds
						// at most one copy per key and color, and later calls return that same
						// form.
						var tree = document.Names.Appearances;
						var treeKey = (hasColor) ? CreateKey(key, colorRgb) : CreateKey(key);

						// Without caching, the else branch creates a new, uncached copy on every
						// call.
						if (!tree.TryGetValue(treeKey, out result))
							tree.Add(treeKey, result = CreateAppearance(document, hasColor, colorRgb));
					}
					else
						result = CreateAppearance(document, hasColor, colorRgb);

					return result;
				}

				/// <summary>
				/// Returns a copy of the template that belongs to the given document.
				/// </summary>
				private PdfForm CreateAppearance(PdfDocument document, bool hasColor, ColorRgb colorRgb)
				{
					// This local shadows the field, so reassigning it below never replaces the
					// shared template.
					var templateAppearance = GetTemplateAppearance();

					// Clones the template's indirect stream object and attaches it to the target
					// document before a form is taken from it. Edits therefore apply to the copy,
					// not to the resource document.
					var appearanceIndirectObject = templateAppearance.Dictionary.ParentStream.IndirectParent.Clone(false);
					document.Dictionary.VerifyOrSetTopmostIndirectDescendantsParent(appearanceIndirectObject);
					templateAppearance = ((PdfStream)appearanceIndirectObject.Value).Dictionary.GetOrCreateAttachedObject<PdfForm>();

					// Recolors only when a color was requested, the template key carries a
					// parseable color, and the two differ.
					if (hasColor && templateHasColor && colorRgb != templateColorRgb)
					{
						var color = colorRgb.ToColor();
						var appearanceContent = templateAppearance.Content;

						appearanceContent.BeginEdit();

						// Only fill or stroke colors equal to the template's color are replaced,
						// so any other colors in the icon stay as they are.
						foreach (var element in appearanceContent.Elements.All(updateStructure: false))
						{
							if (!(element is PdfVisualContentElement visualElement))
								continue;
							// Group elements themselves are not recolored.
							if (visualElement.ElementType == PdfContentElementType.Group)
								continue;

							ColorRgb elementColor;

							if (ColorRgb.TryCreate(visualElement.FillColor, out elementColor) && elementColor == templateColorRgb)
								visualElement.FillColor = color;

							if (ColorRgb.TryCreate(visualElement.StrokeColor, out elementColor) && elementColor == templateColorRgb)
								visualElement.StrokeColor = color;
						}

						appearanceContent.EndEdit(saveChanges: false);
					}

					return templateAppearance;
				}

				/// <summary>
				/// Double-checked locking on the shared resource document loads each template once.
				/// </summary>
				private PdfForm GetTemplateAppearance()
				{
					if (templateAppearance == null)
						lock (PdfResources.Document)
							if (templateAppearance == null)
							{
								templateAppearance = PdfResources.Document.Names.Appearances[CreateKey(key)];
								templateHasColor = ColorRgb.TryParseFromKey(key, out templateColorRgb);
							}
					return templateAppearance;
				}

				/// <summary>
				/// Keys are UTF-16BE literal PDF strings.
				/// </summary>
				private static PdfString CreateKey(string key) =>
					PdfString.Create(key, PdfEncoding.UTF16BE, PdfStringForm.Literal);

				/// <summary>
				/// Replaces the text between the last '+' and the next '-' with the RGB triple. For
				/// example, "~icon+Note+255:209:0-ENU-0" with color 0,0,255 becomes
				/// "~icon+Note+0:0:255-ENU-0".
				/// </summary>
				private static PdfString CreateKey(string key, ColorRgb colorRgb)
				{
					var sb = StringBuilderCache.Acquire(16);

					// When the key has no '+', the index is 0 and the color is placed at the very
					// start.
					var index = key.LastIndexOf('+') + 1;
					sb.Append(key.Substring(0, index));
					colorRgb.AppendToKey(sb);
					sb.Append(key.Substring(key.IndexOf('-', index)));

					return CreateKey(StringBuilderCache.ReleaseAndToString(sb));
				}
			}

			/// <summary>
			/// 8-bit RGB triple used to compare colors and to build and parse cache keys.
			/// </summary>
			private readonly struct ColorRgb : IEquatable<ColorRgb>
			{
				public readonly byte R, G, B;

				private ColorRgb(byte r, byte g, byte b)
				{
					R = r;
					G = g;
					B = b;
				}

				/// <summary>
				/// Fails for any color that TryGetDeviceRgb cannot express as device RGB.
				/// </summary>
				public static bool TryCreate(PdfColor color, out ColorRgb colorRgb)
				{
					if (color.TryGetDeviceRgb(out var r, out var g, out var b))
					{
						colorRgb = new ColorRgb(r, g, b);
						return true;
					}
					else
					{
						colorRgb = default;
						return false;
					}
				}

				/// <summary>
				/// Maps each byte 0..255 to the 0..1 range; for example, 255 gives 1.0.
				/// </summary>
				public PdfColor ToColor() => PdfColor.FromRgb(R / 255d, G / 255d, B / 255d);

				public StringBuilder AppendToKey(StringBuilder sb) => sb.Append(R).Append(':').Append(G).Append(':').Append(B);

				/// <summary>
				/// Reads R:G:B between the last '+' and the next '-'; "~icon+Check+255:209:0-ENU-0"
				/// gives 255, 209 and 0. Keys without '+', such as the stamp keys, fail at the
				/// first test.
				/// </summary>
				public static bool TryParseFromKey(string key, out ColorRgb colorRgb)
				{
					colorRgb = default;

					var startIndex = key.LastIndexOf('+') + 1;

					if (startIndex > 0)
					{
						var endIndex = key.IndexOf(':', startIndex);

						// IndexOf returns -1 when the separator is missing, which fails the
						// endIndex test. NumberStyles.None rejects signs and whitespace, and
						// values above 255 fail byte parsing.
						if (endIndex > 0 && byte.TryParse(key.Substring(startIndex, endIndex - startIndex),
							NumberStyles.None, NumberFormatInfo.InvariantInfo, out var r))
						{
							startIndex = endIndex + 1;
							endIndex = key.IndexOf(':', startIndex);

							if (endIndex > 0 && byte.TryParse(key.Substring(startIndex, endIndex - startIndex),
								NumberStyles.None, NumberFormatInfo.InvariantInfo, out var g))
							{
								startIndex = endIndex + 1;
								endIndex = key.IndexOf('-', startIndex);

								if (endIndex > 0 && byte.TryParse(key.Substring(startIndex, endIndex - startIndex),
									NumberStyles.None, NumberFormatInfo.InvariantInfo, out var b))
								{
									colorRgb = new ColorRgb(r, g, b);
									return true;
								}
							}
						}
					}

					return false;
				}

				public override bool Equals(object obj) => obj is ColorRgb other && other.Equals(this);

				public bool Equals(ColorRgb other) => R == other.R && G == other.G && B == other.B;

				/// <summary>
				/// Packs the three bytes into the low 24 bits, so distinct colors get distinct
				/// hashes.
				/// </summary>
				public override int GetHashCode() => R | (G << 8) | (B << 16);

				public override string ToString() => R.ToString() + ':' + G.ToString() + ':' + B.ToString();

				public static bool operator ==(ColorRgb first, ColorRgb second) => first.Equals(second);

				public static bool operator !=(ColorRgb first, ColorRgb second) => !(first == second);
			}
		}
	}
}
