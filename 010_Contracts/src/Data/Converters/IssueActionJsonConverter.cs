/*
 * Creates one of the four IssueAction subclasses by stored type name for the shared converter
 * base. The base name has no case, so documents without a type name read as IssueAction throw
 * JsonSerializationException.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class IssueActionJsonConverter : JsonConverterBase<IssueAction>
	{
		protected override IssueAction GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "IssueByEmail":
					return new IssueByEmail();
				case "IssueByOutlook":
					return new IssueByOutlook();
				case "IssueByPublishing":
					return new IssueByPublishing();
				case "IssueInternally":
					return new IssueInternally();
				default:
					throw new JsonSerializationException("Unknown IssueAction type '" + type_name + "'");
			}
		}
	}
}
