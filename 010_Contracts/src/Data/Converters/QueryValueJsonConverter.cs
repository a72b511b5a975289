/*
 * Creates the QueryValue subclass named by the stored type name for the shared converter base.
 * Each case is an exact, case-sensitive short class name. QueryValue itself has no case, so
 * documents without a type name read as the base type reach the default and throw.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class QueryValueJsonConverter : JsonConverterBase<QueryValue>
	{
		protected override QueryValue GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "PrimitiveQueryValue":
					return new PrimitiveQueryValue();
				case "ProjectQueryValue":
					return new ProjectQueryValue();
				case "ContactQueryValue":
					return new ContactQueryValue();
				case "WorkflowAssigneeQueryValue":
					return new WorkflowAssigneeQueryValue();
				case "GroupQueryValue":
					return new GroupQueryValue();
				case "RoleQueryValue":
					return new RoleQueryValue();
				case "WorkflowQueryValue":
					return new WorkflowQueryValue();
				case "DateRangeQueryValue":
					return new DateRangeQueryValue();
				default:
					throw new JsonSerializationException("Unknown QueryValue type '" + type_name + "'");
			}
		}
	}
}
