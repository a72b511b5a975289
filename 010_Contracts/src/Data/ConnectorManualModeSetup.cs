/*
 * Describes a connector's manual mode: a supported flag, the available settings and the selected
 * ones. Both lists stay null until they are assigned.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[Serializable]
	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ConnectorManualModeSetup
	{
		[DataMember]
		public bool IsSupported { get; set; }
		[DataMember]
		public List<ConnectorManualModeSetting> Settings { get; set; }
		[DataMember]
		public List<ConnectorManualModeSetting> Selected { get; set; }
	}
}
