/*
 * Names a plot device and the media to use on it; both strings stay null when built with the empty
 * constructor.
 */
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	public class CADPublishPlotDeviceInfo {
		public CADPublishPlotDeviceInfo( string name, string media_name ) {
			DeviceName = name;
			MediaName = media_name;
		}

		public CADPublishPlotDeviceInfo() {}

		[DataMember] public string DeviceName { get; set; }
		[DataMember] public string MediaName { get; set; }
	}
}
