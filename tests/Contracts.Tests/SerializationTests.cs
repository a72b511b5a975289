using System.Collections.Generic;
using System.IO;
using Contracts.Data;
using Contracts.DocManagement;
using Contracts.Serialization;
using Xunit;

namespace Contracts.Tests
{
    public class SerializationTests
    {
        [Fact]
        public void JsonXmlAndVersionedBinaryRoundTrips()
        {
            var json = JsonSerializationHelper.GetAsJson(new Dictionary<string, object> { { "a", 1 }, { "b", new[] { "x" } } });
            var back = JsonSerializationHelper.Deserialize(json);
            Assert.True(back.Ok);
            Assert.Equal(1L, back.data["a"]);

            var table = new DocTable { Rows = { new DocTableRow { Cells = { new DocTableCell { CellItems = { new DocTableCellItem { Type = "text/plain", Content = "c1" } } } } } } };
            Assert.Equal("c1", XMLSerialisationHelper.DeserialiseOne<DocTable>(XMLSerialisationHelper.SerialiseOne(table)).Rows[0].Cells[0].CellItems[0].Content);

            var file = new Data.FileInfo
            {
                file_id = new EntityID(42, 3, System.Guid.NewGuid()), file_name = "plan.dwg", path = "/p/plan.dwg", version = 7,
                active_check_out = new CheckOutInfo { checkout_user_name = "ann", machine_id = "pc1" },
                Microsoft365Session = new Data.Microsoft365Session.Microsoft365Session { URL = "http://127.0.0.1/s" },
                has_geometry = true,
            };
            var ms = new MemoryStream();
            SerializingBinaryWriterFactory.CreateWriter(SerializingBinaryWriterFactory.GetLatestWriterVersion(), ms).Write(file);
            ms.Position = 0;
            var read = new SerializingBinaryReader(ms).ReadFileInfo();
            Assert.Equal(file.file_id, read.file_id);
            Assert.Equal(new object[] { "plan.dwg", 7, "pc1", "http://127.0.0.1/s", true },
                new object[] { read.file_name, read.version, read.active_check_out.machine_id, read.Microsoft365Session.URL, read.has_geometry });
        }

        [Fact]
        public void OlderWriterVersion_LeavesNewerFieldsUnset()
        {
            var ms = new MemoryStream();
            SerializingBinaryWriterFactory.CreateWriter(40002, ms).Write(new Data.FileInfo { file_name = "a", has_geometry = true, active_check_out = new CheckOutInfo { machine_id = "pc1" } });
            ms.Position = 0;
            var read = new SerializingBinaryReader(ms).ReadFileInfo();
            Assert.Equal("pc1", read.active_check_out.machine_id);
            Assert.False(read.has_geometry);
        }

        [Fact]
        public void EventData_TravelsThroughJsonUnderItsOwnType()
        {
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.Converters.Add(new Data.Converters.EventDataJsonConverter());
            var ev = new Events.Files.RenameFilesEventData { client_machine_id = "pc1" };
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(ev, settings);
            var back = Newtonsoft.Json.JsonConvert.DeserializeObject<Events.EventData>(json, settings);
            Assert.IsType<Events.Files.RenameFilesEventData>(back);
            Assert.Equal("pc1", back.client_machine_id);
        }
    }
}
