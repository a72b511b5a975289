/*
 * Creates the ReportInput subclass named in the JSON, or the base class when the name is
 * ReportInput, for the shared converter base; unrecognised names throw JsonSerializationException.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class ReportInputJsonConverter : JsonConverterBase<ReportInput>
	{
		protected override ReportInput GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "PrimitiveReportInput":
					return new PrimitiveReportInput();
				case "EntityReportInput":
					return new EntityReportInput();
				case "CustomReportInput":
					return new CustomReportInput();
				case "ReportInput":
					return new ReportInput();
				default:
					throw new JsonSerializationException("Unknown ReportInput type '" + type_name + "'");
			}
		}
	}
}
