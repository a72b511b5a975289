/*
 * Holds one entity's ID and six permission values, each stored as an int rather than a bool; the
 * class has no DataContract attribute.
 */
using System.Reflection;

namespace Contracts.Data
{
    [Obfuscation( Exclude = true, ApplyToMembers = true )]
    public class BasicEntityPermission
	{
		public EntityID ID { get; set; }
		public int CanList { get; set; }
		public int CanRead { get; set; }
		public int CanWrite { get; set; }
		public int CanReport { get; set; }
		public int CanLeaveNotes { get; set; }
		public int CanPublish { get; set; }
	}
}
