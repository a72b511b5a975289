using System.Collections.Generic;
using Contracts.DocManagement;
using GemBox.Spreadsheet;
using Xunit;

namespace Contracts.Tests
{
    public class ExcelTests
    {
        [Fact]
        public void FillsPlaceholdersAndConditionsInWorkbookCells()
        {
            SpreadsheetInfo.SetLicense("FREE-LIMITED-KEY");
            var file = new ExcelFile();
            var sheet = file.Worksheets.Add("S");
            sheet.Cells["A1"].Value = "Job: [job]";
            sheet.Cells["A2"].Value = "[if job = \"J1\"]first[else]other[endif]";
            Assert.True(ExcelDocManagerHelper.SubstitutePlainTextPlaceholders(file, new Dictionary<string, string> { { "job", "J1" } }, out var error, true), error);
            Assert.Equal("Job: J1", sheet.Cells["A1"].Value);
            Assert.Equal("first", sheet.Cells["A2"].Value);
        }
    }
}
