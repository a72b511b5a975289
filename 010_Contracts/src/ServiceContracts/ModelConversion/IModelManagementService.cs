/*
 * Contract for stored model data per source ID and model type. It checks for, stores from a file
 * path, and retrieves geometry and properties, plus geometry meta info as its own stream.
 */
using System.Collections.Generic;
using System.IO;
using Contracts.Data;
using Contracts.Data.ModelConversion;

namespace Contracts.ServiceContracts.ModelConversion
{
	public interface IModelManagementService
	{   
		bool HasGeometry(EntityID source_id, ModelType model_type);
		bool HasProperties(EntityID source_id, ModelType model_type);

		void StoreGeometry(EntityID source_id, string geometry_files_path, ModelType model_type);
		void StoreProperties(EntityID source_id, string property_files_path, ModelType model_type);

		Stream RetrieveGeometry(EntityID source_id, ModelType model_type);
		Stream RetrieveGeometryMetaInfo(EntityID source_id, ModelType model_type);
		/// <summary>
		/// Returns properties through an out dictionary keyed by PropertyType, so there is at most
		/// one stream per type.
		/// </summary>
		void RetrieveProperties(EntityID source_id, out Dictionary<PropertyType, Stream> properties, ModelType model_type);
	}
}
