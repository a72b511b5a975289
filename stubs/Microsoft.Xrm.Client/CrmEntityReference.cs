// Replacement for Microsoft.Xrm.Client.CrmEntityReference (not served): a lookup value that converts to and from the SDK's sealed EntityReference.
using System;
using Microsoft.Xrm.Sdk;

namespace Microsoft.Xrm.Client
{
	public sealed class CrmEntityReference
	{
		public CrmEntityReference(string logicalName, Guid id)
		{
			LogicalName = logicalName;
			Id = id;
		}

		public Guid Id { get; set; }

		public string LogicalName { get; set; }

		public string Name { get; set; }

		public static implicit operator EntityReference(CrmEntityReference reference)
		{
			return reference == null ? null : new EntityReference(reference.LogicalName, reference.Id) { Name = reference.Name };
		}

		public static implicit operator CrmEntityReference(EntityReference reference)
		{
			return reference == null ? null : new CrmEntityReference(reference.LogicalName, reference.Id) { Name = reference.Name };
		}
	}
}
