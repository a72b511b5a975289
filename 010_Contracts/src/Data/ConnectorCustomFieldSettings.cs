/*
 * Holds serializable settings for whether custom fields are supported and what text the button
 * shows, which defaults to "Load Custom Field Attributes".
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[Serializable]
	[DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ConnectorCustomFieldSettings
	{
		[DataMember]
		public bool IsSupported { get; set; }

		[DataMember]
		public string ButtonText
		{
			get
			{
				return _button_text;
			}
			set
			{
				_button_text = value;
			}
		}

		string _button_text = "Load Custom Field Attributes";
	}
}
