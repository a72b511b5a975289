/*
 * Creates ServerUploadFileRequest or the base UploadFileRequest by stored type name for the shared
 * converter base to populate; any other name throws.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class UploadFileRequestJsonConverter : JsonConverterBase<UploadFileRequest>
	{
		protected override UploadFileRequest GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "ServerUploadFileRequest":
					return new ServerUploadFileRequest();
				case "UploadFileRequest":
					return new UploadFileRequest();
				default:
					throw new JsonSerializationException("Unknown UploadFileRequest type '" + type_name + "'");
			}
		}
	}
}
