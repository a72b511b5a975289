using System;
using System.Xml;
using Contracts.Data;
using Xunit;

namespace Contracts.Tests
{
    public class ReportTests
    {
        [Fact]
        public void ReportXmlCsvTableNaturalSortAndTemplates()
        {
            var doc = new XmlDocument();
            var data = Report.BeginReportDocument(doc, new ReportParameters(), "127.0.0.1");
            var file_node = doc.CreateElement("file");
            data.AppendChild(file_node);
            Reports.File.GenerateFileInfo(doc, file_node, new Data.FileInfo
            {
                file_name = "a.dwg", path = "/j/a.dwg", file_size = 12, last_user_name = "ann",
                active_check_out = new CheckOutInfo { checkout_user_name = "bob", checkout_time = new DateTime(2024, 1, 2, 0, 0, 0, DateTimeKind.Utc) },
            }, new ReportParameters());
            Assert.Equal("127.0.0.1", doc.SelectSingleNode("/report/meta_data/host_address").InnerText);
            Assert.Equal("bob", doc.SelectSingleNode("/report/data/file/check_out_status/checked_out_by").InnerText);
            Assert.Equal("12", doc.SelectSingleNode("/report/data/file/file_size").InnerText);

            var table = new SimpleTable();
            table.AddColumn("Name", "n");
            table.AddColumn("Note", "t");
            table.AddColumn("Hidden", "h", false);
            var row = table.NewRow();
            row[0] = "file10"; row[1] = "say \"hi\", twice"; row[2] = "x";
            table.AddRow(row);
            Assert.Equal("Name,Note\r\nfile10,\"say \"\"hi\"\", twice\"\r\n".Replace("\r\n", Environment.NewLine), table.ToCSV());

            var gadget = new GadgetTable();
            gadget.AddColumn("Job", "j");
            var grow = gadget.NewRow();
            grow[0] = "J, 2";
            gadget.AddRow(grow);
            Assert.StartsWith("Job" + Environment.NewLine + "\"J, 2\"", gadget.ToCSV());

            Assert.Null(EmailTemplateHelper.GetEmailTemplate("NoSuchTemplate"));
            var stock = EmailTemplateHelper.GetEmailTemplate("NewFile");
            Assert.Equal(EmailTemplateCategory.File, stock.category);
            Assert.Contains("The name of a file being added out: {FileName}", stock.data);

            var names = new System.Collections.Generic.List<object> { "item10", "item2", "item1", "box3" };
            names.Sort(new AlphanumComparatorFast());
            Assert.Equal(new object[] { "box3", "item1", "item2", "item10" }, names.ToArray());
        }
    }
}
