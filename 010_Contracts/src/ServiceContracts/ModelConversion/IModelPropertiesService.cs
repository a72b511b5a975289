/*
 * Contract for reading model properties by handle. It loads a property item for a model type and
 * ID. It reads a map stream into offset and length entries keyed by string, reads one handle's
 * data, and gets root file offsets.
 */
using System.Collections.Generic;
using System.IO;
using Contracts.Data;
using Contracts.Data.ModelConversion;
using Contracts.Responses;

namespace Contracts.ServiceContracts.ModelConversion
{
    public interface IModelPropertiesService
    {
        TextOperationResponse RetrieveModelProperties(ModelType model_type, EntityID id, string handle);
        Dictionary<string, ModelOffsetLength> ReadOffsetData(Stream map_data);
        string ReadPropertyData(ModelPropertiesItem model_properties, string handle);
        ModelPropertiesItem LoadPropertyItem(ModelType model_type, EntityID id);
        Dictionary<string, string> GetRootFileOffsets(ModelPropertiesItem properties);
    }
}
