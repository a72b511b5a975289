/*
 * Creates the TransferData subclass named in the JSON as an empty instance, which the shared
 * converter base then fills with Populate.
 */
using System;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class TransferDataJsonConverter : JsonConverterBase<TransferData>
	{
		protected override TransferData GetInstance(String type_name)
		{
			switch (type_name)
			{
				case "ZippedTransferData":
					return new ZippedTransferData();
				case "FolderTransferData":
					return new FolderTransferData();
				case "FileTransferData":
					return new FileTransferData();
				case "FileChangeTransferData":
					return new FileChangeTransferData();
				case "TemporaryFileTransferData":
					return new TemporaryFileTransferData();
				case "TemporaryWebZipFileTransferData":
					return new TemporaryWebZipFileTransferData();
				case "VersionedFileTransferData":
					return new VersionedFileTransferData();
				case "FilePreviewTransferData":
					return new FilePreviewTransferData();
				// The base name covers documents with no stored type name that are read as
				// TransferData; a name not listed throws.
				case "TransferData":
					return new TransferData();
				default:
					throw new JsonSerializationException("Unknown TransferData type '" + type_name + "'");
			}
		}
	}
}
