using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Contracts.Data;
using Contracts.DocManagement;
using Contracts.Responses;
using GemBox.Spreadsheet;
using Xunit;

namespace Contracts.Tests
{
    public class MendedFaultTests
    {
        [Fact]
        public void FilePlaceholders_KeepNumbersAndFormulasInTemplateCells()
        {
            SpreadsheetInfo.SetLicense("FREE-LIMITED-KEY");
            var file = new ExcelFile();
            var sheet = file.Worksheets.Add("S");
            sheet.Cells["A1"].Value = "Client: [client]";
            sheet.Cells["A2"].Value = 42;
            sheet.Cells["A3"].Formula = "=A2*2";
            var placeholders = new Dictionary<string, List<DocTableCellItem>>
            {
                { "client", new List<DocTableCellItem> { new DocTableCellItem { Type = "text/plain", Content = "ACME" } } },
            };
            Assert.True(ExcelDocManagerHelper.SubstitutePlaceholdersAsFiles(file, placeholders, out var error, null), error);
            Assert.Equal("Client: ACME", sheet.Cells["A1"].Value);
            Assert.Equal(42, sheet.Cells["A2"].Value);
            Assert.Equal("=A2*2", sheet.Cells["A3"].Formula);
        }

        [Fact]
        public void ProcessHelper_ReturnsWhenTheToolWritesMuchToStderr()
        {
            var run = Task.Run(() => ProcessHelper.Start("sh", "-c \"head -c 200000 /dev/zero | tr '\\\\0' x >&2; echo done\"", null, false));
            Assert.True(run.Wait(TimeSpan.FromSeconds(30)), "the tool and the helper wait on each other");
            Assert.True(run.Result.Ok, run.Result.Message);
        }

        [Fact]
        public void DateWithOffset_IsStoredWhenTheUserTimeZoneIsNotTheMachines()
        {
            var user_zone = TimeZoneInfo.CreateCustomTimeZone("Test +10", TimeSpan.FromHours(10), "Test +10", "Test +10");
            var attribute = new AttributeInfo { type = AttributeType.Date };
            AttributeHelper.SetParsedAttributeValue("2024-03-01T09:00:00+02:00", attribute, user_zone);
            var value = Assert.IsType<AttributeDateValue>(attribute.value);
            Assert.Equal(new DateTime(2024, 3, 1, 7, 0, 0, DateTimeKind.Utc), value.DateTime);
        }

        [Fact]
        public void MatchRuleSetResult_TravelsThroughTheDataContractSerializer()
        {
            var serializer = new DataContractSerializer(typeof(MatchRuleSetResult));
            var ms = new MemoryStream();
            serializer.WriteObject(ms, new MatchRuleSetResult("no rule matched"));
            ms.Position = 0;
            var back = (MatchRuleSetResult)serializer.ReadObject(ms);
            Assert.False(back.Success);
            Assert.Equal("no rule matched", back.FailReason);
        }

        [Fact]
        public void AttributeStringValueCollection_WritesAValueWithoutData()
        {
            var values = new AttributeStringValueCollection();
            values["note"] = (AttributeType.Real, new AttributeValue { value_id = new EntityID(5, 1, Guid.Empty) });
            values["title"] = (AttributeType.String, new AttributeValue("Plan"));
            var ms = new MemoryStream();
            StreamHelper.CreateSerializingBinaryWriter(ms).Write(values);
            ms.Position = 0;
            var back = StreamHelper.CreateSerializingBinaryReader(ms).ReadAttributeStringValueCollection();
            Assert.Null(back["note"].value.Value);
            Assert.Equal(new EntityID(5, 1, Guid.Empty), back["note"].value.value_id);
            Assert.Equal("Plan", back["title"].value.Value);
        }

        [Fact]
        public void ContainsTimes_ReturnsForAnEmptySubstring()
        {
            var run = Task.Run(() => "plan.dwg".ContainsTimes(""));
            Assert.True(run.Wait(TimeSpan.FromSeconds(10)), "the count never ends");
            Assert.Equal(0, run.Result);
        }
    }
}
