/*
 * Writes a DataTable to a comma-separated text file: one header line from the columns, then one
 * line per row. Each value has three percent escapes decoded and is quoted when needed. The writer
 * is opened at the start and closed only after the last row.
 */
using System;

namespace PrinoVex.Gadgets
{
    using System.Data;
    using System.IO;

    internal class CSVReport
    {

        /// <summary>
        /// With append true, the header line is written again before the new rows.
        /// </summary>
        internal void CreateCSVfile(DataTable dtable, string strFilePath,bool append)
        {
            string val = null;
            StreamWriter _Writer = new StreamWriter(strFilePath,append);
            int iColCount = dtable.Columns.Count;
            for (int i = 0; i < iColCount; i++)
            {

                _Writer.Write(dtable.Columns[i]);
                if (i < iColCount - 1)
                {
                    _Writer.Write(",");
                }
            }
            _Writer.Write(_Writer.NewLine);

            foreach (DataRow drow in dtable.Rows)
            {
                for (int i = 0; i < iColCount; i++)
                {
                    // A DBNull cell writes nothing, but its separator still follows, so each line
                    // keeps one field per column.
                    if (!Convert.IsDBNull(drow[i]))
                    {
                        val = drow[i].ToString();
                        val = val.Replace("%2F", "/");
                        val = val.Replace("%25", "%");
                        val = val.Replace("%5C", @"\");
                        // A value holding a comma, quote or line break is quoted, its quotes doubled.
                        if (val.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
                        {
                            // For example, say "hi", ok becomes "say ""hi"", ok".
                            val = "\"" + val.Replace("\"", "\"\"") + "\"";
                        }
                        _Writer.Write(val);
                    }
                    if (i < iColCount - 1)
                    {
                        _Writer.Write(",");
                    }
                }
                _Writer.Write(_Writer.NewLine);
            }
            _Writer.Close();
        }
    }
}
