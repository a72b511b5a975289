/*
 * Records whether a transmittal file is in use and which extension it has, working the extension
 * out from a path when the file has none.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class TransmittalData
    {
        [DataMember]
        public bool enabled { get; set; }

        [DataMember]
        public string file_extension { get; set; }

        public TransmittalData()
        {

        }

        /// <summary>
        /// A blank path disables the data. Otherwise the extension is taken from the path. If the
        /// path has none, the whole file is read, so a missing file throws. For example, a file
        /// "summary" whose text begins "&lt;!DOCTYPE html&gt;" gets ".html", and any other content
        /// gets ".pdf".
        /// </summary>
        public TransmittalData(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                this.enabled = false;
                return;
            }

            this.enabled = true;
            this.file_extension = Path.GetExtension(path);

            if (string.IsNullOrWhiteSpace(this.file_extension))
            {
                var content = File.ReadAllText(path);
                if (content.StartsWith("<!doctype html>", StringComparison.InvariantCultureIgnoreCase))
                {
                    this.file_extension = ".html";
                }
                else
                {
                    this.file_extension = ".pdf";
                }
            }
        }

        /// <summary>
        /// Sets only the flag and leaves file_extension null.
        /// </summary>
        public TransmittalData(bool enabled)
        {
            this.enabled = enabled;
        }
    }
}
