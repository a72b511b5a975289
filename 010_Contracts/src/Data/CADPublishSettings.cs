/*
 * Carries the options for publishing a CAD layout: raster and geometry resolution, compression,
 * hatch export modes, plot device, page, rotation, plot style and frame settings. The constructor
 * sets only the resolutions, compression, hatch modes and hatch DPI from the constants. All other
 * members keep their type defaults.
 */
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	public class CADPublishSettings {
		public const TeighaExportHatchesType DEF_SOLID_HATCH_TYPE = TeighaExportHatchesType.kPdfPaths;
		public const TeighaExportHatchesType DEF_GRADIENT_HATCH_TYPE = TeighaExportHatchesType.kBitmap;
		public const TeighaExportHatchesType DEF_OTHER_HATCH_TYPE = TeighaExportHatchesType.kDrawing;
		/// <summary>
		/// Used for HatchDPI, which is a ushort; 72 fits in range, so the int constant converts
		/// without a cast.
		/// </summary>
		public const int DEF_HATCH_DPI = 72;
		public const ushort DEF_IMAGE_DPI = 300, DEF_GEOM_DPI = 1200;
		public const bool DEF_USE_DCT_COMPRESSION = true;

		[DataMember] public ushort ImagesDPI { get; set; }
		[DataMember] public ushort GeometryDPI { get; set; }
		[DataMember] public bool UseDCTCompression { get; set; }
		[DataMember] public TeighaPDFExportFlags ExportFlags { get; set; }
		[DataMember] public CADPublishPlotDeviceInfo PlotDeviceInfo { get; set; }
		[DataMember] public CADPublishPageParams PageParams { get; set; }
		[DataMember] public TeighaPlotRotation PlotRotation { get; set; }
		[DataMember] public EntityID PlotStyleFileID { get; set; }
		[DataMember] public CADPublishFrameSetting OLEFrame { get; set; }
		[DataMember] public CADPublishFrameSetting ImageFrame { get; set; }
		[DataMember] public TeighaExportHatchesType SolidHatchesType { get; set; }
		[DataMember] public TeighaExportHatchesType GradientHatchesType { get; set; }
		[DataMember] public TeighaExportHatchesType OtherHatchesType { get; set; }
		[DataMember] public ushort HatchDPI { get; set; }
		[DataMember] public bool KeepUnloadedXrefs { get; set; }


		/// <summary>
		/// DataContractSerializer does not run this constructor, so members missing from incoming
		/// data stay zero or false rather than taking these defaults.
		/// </summary>
		public CADPublishSettings() {
			ImagesDPI = DEF_IMAGE_DPI;
			GeometryDPI = DEF_GEOM_DPI;
			UseDCTCompression = DEF_USE_DCT_COMPRESSION;
			SolidHatchesType = DEF_SOLID_HATCH_TYPE;
			GradientHatchesType = DEF_GRADIENT_HATCH_TYPE;
			OtherHatchesType = DEF_OTHER_HATCH_TYPE;
			HatchDPI = DEF_HATCH_DPI;
		}
	}
}
