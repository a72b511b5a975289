/*
 * Holds a server's identity as an integer id and a Guid, both public fields.
 */
using System;

namespace Contracts.Data
{
	[Serializable()]
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ServerID
	{
		public int id;

		public Guid guid;

		public ServerID(int id, Guid guid)
		{
			this.id = id;
			this.guid = guid;
		}

		public ServerID()
		{
		}
	}
}
