// Replacement for Microsoft.Xrm.Client.Metadata.EntityAttribute (not served): names the entity set an early-bound class is published under.
using System;

namespace Microsoft.Xrm.Client.Metadata
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class EntityAttribute : Attribute
	{
		public EntityAttribute(string entitySetName)
		{
			EntitySetName = entitySetName;
		}

		public string EntitySetName { get; private set; }
	}
}
