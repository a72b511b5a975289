using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ConnectorAssemblyInfo : BaseEFEntity, IImportTarget
	{
        public long id_id
        {
            get { return id != null ? id.ID : 0; }
            set
            {
                var val = id ?? new EntityID();
                id = new EntityID(value, val.ServerID, val.ServerGUID);
            }
        }
        public int id_serverid
        {
            get { return id != null ? id.ServerID : 0; }
            set
            {
                var val = id ?? new EntityID();
                id = new EntityID(val.ID, value, val.ServerGUID);
            }
        }
        [DataMember]
        public string assembly_name { get; set; }
		[DataMember]
		public Guid? guid { get; set; }
		[DataMember]
		public string status { get; set; }
		[DataMember]
		public Version version { get; set; }

		#region IBaseContract
		[DataMember]
		public EntityID id { get; set; }
		#endregion

	}
}
