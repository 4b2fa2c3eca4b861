/*
 * Checks that CreateCSVfile writes the column names as a header line, then one line per row, with
 * null written as an empty field and quotes wrapped around any field holding a comma or a quote,
 * inner quotes doubled.
 */
using System.Data;
using System.IO;
using PrinoVex.Gadgets;
using Xunit;

namespace OutlookMagic.Tests
{
    public class CSVReportTests
    {
        [Fact]
        public void WritesTheHeaderThenTheRowsWithTheEscapesUndoneAndCommasQuoted()
        {
            DataTable table = new DataTable();
            table.Columns.Add("FileName");
            table.Columns.Add("Status");
            // The escapes %2F, %5C and %25 must come out as /, \ and %, so this row is expected as
            // a/b\c,100%.
            table.Rows.Add("a%2Fb%5Cc", "100%25");
            table.Rows.Add(null, "Done");
            table.Rows.Add("Smith, J", "say \"hi\"");
            string path = Path.GetTempFileName();

            new CSVReport().CreateCSVfile(table, path, false);

            Assert.Equal(new[] { "FileName,Status", @"a/b\c,100%", ",Done", "\"Smith, J\",\"say \"\"hi\"\"\"" }, File.ReadAllLines(path));
        }
    }
}
