/*
 * Bundles what is known about one model: its type, entity id, two open streams, the parsed
 * property values, and offsets by handle. ModelOffsetLength records where a handle's data sits as
 * an offset and a length. Disposing the item closes both streams.
 */
using Contracts.Data;
using Contracts.Data.ModelConversion;
using System;
using System.Collections.Generic;
using System.IO;

namespace Contracts.ServiceContracts.ModelConversion
{
    public class ModelPropertiesItem : IDisposable
    {
        public ModelType ModelType { get; set; }

        public EntityID EntityID { get; set; }

        public Stream PropertiesFileStream { get; set; }

        public Stream ObjectTreeFileStream { get; set; }

        public Dictionary<string, string> PropertiesFileData { get; set; }

        public Dictionary<string, ModelOffsetLength> Offsets { get; set; }

        /// <summary>
        /// Streams that were never set are skipped. Each stream stays open until Dispose runs.
        /// </summary>
        public void Dispose()
        {
            PropertiesFileStream?.Close();
            ObjectTreeFileStream?.Close();
        }
    }

    public class ModelOffsetLength
    {
        public string Handle { get; set; }

        public long Offset { get; set; }

        /// <summary>
        /// Length is an int while Offset is a long.
        /// </summary>
        public int Length { get; set; }
    }
}
