/*
 * Event data carrying the file name of a connector assembly, which is set through the constructor
 * or assigned directly.
 */
using System.Runtime.Serialization;

namespace Contracts.Events.Admin
{
	[DataContract]
	public class NewConnectorAssemblyEventData : EventData
	{
		[DataMember]
		public string	filename;

		public NewConnectorAssemblyEventData(string filename)
		{
			this.filename = filename;
		}

        public NewConnectorAssemblyEventData() { }
    }
}
