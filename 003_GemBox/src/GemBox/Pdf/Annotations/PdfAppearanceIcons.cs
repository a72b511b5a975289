/*
 * Builds form objects that draw an annotation icon, with each icon's content loaded from an
 * embedded zip resource. The first Create call for an icon writes the resource into the form's
 * stream through a FlateDecode filter, then caches the stream's in-memory data source in a
 * per-icon array. Later calls attach that cached source to the new stream instead of reading the
 * resource again. When a color is given, visual elements that have no fill color of their own get
 * it.
 */
using GemBox.Compression;
using GemBox.Pdf.Content;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Resources;
using System;
using System.Collections.Generic;
using System.Threading;

#region PdfAppearanceIcon

namespace GemBox.Pdf.Annotations
{
	[global::System.Reflection.Obfuscation]
	internal enum PdfAppearanceIcon
	{
		Unknown,

		[ManifestResourceInfo("GemBox.Pdf.Resources.AppearanceIcons.zip", "PushPin.txt")]
		PushPin,

		[ManifestResourceInfo("GemBox.Pdf.Resources.AppearanceIcons.zip", "Paperclip.txt")]
		Paperclip,

		[ManifestResourceInfo("GemBox.Pdf.Resources.AppearanceIcons.zip", "Graph.txt")]
		Graph,

		[ManifestResourceInfo("GemBox.Pdf.Resources.AppearanceIcons.zip", "Tag.txt")]
		Tag
	}
}

#endregion

#region PdfAppearanceIcons

namespace GemBox.Pdf.Annotations
{
	internal static class PdfAppearanceIcons
	{
		#region Fields

		/// <summary>
		/// Indexed by the enum's integer value, so entries must stay in PdfAppearanceIcon
		/// declaration order.
		/// </summary>
		private static readonly PdfSize[] sizes = new PdfSize[]
		{
			new PdfSize(0d, 0d), // PdfAppearanceIcon.Unknown
            new PdfSize(14d, 20d), // PdfAppearanceIcon.PushPin
            new PdfSize(7d, 17d), // PdfAppearanceIcon.Paperclip
            new PdfSize(20d, 20d), // PdfAppearanceIcon.Graph
            new PdfSize(20d, 16d), // PdfAppearanceIcon.Tag
        };

		/// <summary>
		/// One slot per enum value, each null until that icon is first created.
		/// </summary>
		private static readonly PdfStreamMemoryDataSource[] iconStreamDataSources
			= new PdfStreamMemoryDataSource[EnumHelper.GetLength<PdfAppearanceIcon>()];

		#endregion

		#region Methods

		public static PdfSize GetSize(PdfAppearanceIcon icon)
			=> sizes[(int)icon];

		public static PdfForm Create(PdfDocument document, PdfSize size, PdfAppearanceIcon icon, PdfColor? color)
		{
			var dictionary = new PdfForm(document, size);
			var stream = dictionary.dictionary.Stream;

			var iconStreamDataSource = iconStreamDataSources[(int)icon];
			if (iconStreamDataSource == null)
			{
				stream.Filters.AddFilter(PdfFilterType.FlateDecode);

				using (var streamToWrite = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded))
					EnumHelper.GetManifestResourceStream(icon).CopyTo(streamToWrite);

				// If two threads load the same icon at once, both write a source and whichever
				// writes last stays cached.
				Interlocked.Exchange(ref iconStreamDataSources[(int)icon], (PdfStreamMemoryDataSource)stream.data.source);

				stream.DecodedLength = null;
			}
			else
			{
				var filterName = PdfEnum.GetName(PdfFilterType.FlateDecode);

				stream.Filter = filterName;
				stream.data = new PdfStreamData(filterName, null)
				{
					source = iconStreamDataSource
				};

				// The stream length is the byte count of the cached source, which is reused as it
				// is.
				stream.Length = iconStreamDataSource.Value.Count;
			}

			if (color != null)
			{
				var content = dictionary.Content;
				content.BeginEdit();

				var c = color.GetValueOrDefault();
				// Group elements are skipped, and fills that already set a color keep it.
				foreach (var element in content.Elements.All())
					if (element is PdfVisualContentElement visualElement
						&& visualElement.ElementType != PdfContentElementType.Group
						&& visualElement.formatData.Fill.IsNotSet(PdfFillFormatData.Entries.Color))
					{
						visualElement.FillColor = c;
					}

				content.EndEdit(false);
			}

			return dictionary;
		}

		#endregion
	}
}

#endregion
