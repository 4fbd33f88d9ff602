/*
 * Reads every worksheet of one workbook into sheet objects holding column names, column types and
 * row data keyed by a long. In each worksheet, row 0 gives the column names, row 2 the type names
 * in lowercase, and rows 3 onward the data; row 1 is not read. Play has to run before sheets is
 * used, because only a load creates the list.
 */
using Aspose.Cells;
using NLog;
using System;
using System.Collections.Generic;
namespace Server.Git
{
    internal class ExcelManager
    {
        private static readonly NLog.ILogger logger = LogManager.GetCurrentClassLogger();
        private List<sheet> _sheets;
        private string _pathFile;
        public List<sheet> sheets { get { return _sheets; } }
        /// <summary>
        /// With the default file, path is used as the whole workbook path; otherwise the two are
        /// joined with a backslash, so C:\data and a.xlsx give C:\data\a.xlsx.
        /// </summary>
        public ExcelManager(string path, string file = "")
        {
            if (file == "")
                _pathFile = path;
            else
                _pathFile = path + "\\" + file;
        }
        public bool Play()
        {
            return ExcelLoad(_pathFile);
        }

        /// <summary>
        /// Any exception inside the loop is logged and returns false, with the sheets built so far
        /// left in the list; causes include a blank type cell, a repeated column name or a repeated
        /// row key.
        /// </summary>
        public bool ExcelLoad(string path)
        {
            var workbook = new Workbook(_pathFile);
            var worksheetCollection = workbook.Worksheets;
            _sheets = new List<sheet>();
            try
            {
                for (int cnt = 0; cnt < worksheetCollection.Count; cnt++)
                {
                    List<string> variable = new List<string>();
                    List<string> type = new List<string>();
                    Dictionary<long, Dictionary<string, object>> dicViewer = new Dictionary<long, Dictionary<string, object>>();

                    var worksheet = worksheetCollection[cnt];
                    int mRow = worksheet.Cells.MaxDataRow;
                    int mCol = worksheet.Cells.MaxDataColumn;

                    for (int j = 0; j <= mCol; j++)
                    {
                        variable.Add((string)worksheet.Cells[0, j].Value);
                        type.Add(((string)worksheet.Cells[2, j].Value).ToLower());
                    }

                    bool bIndex = variable[0] == "index";

                    //3부터 실제 데이터
                    for (int i = 3; i <= mRow; i++)
                    {
                        Dictionary<string, object> element = new Dictionary<string, object>();
                        for (int j = 0; j <= mCol; j++)
                        {
                            element.Add(variable[j], worksheet.Cells[i, j].Value);
                        }
                        // When the first header is "index", that column's cell is cast to int and
                        // used as the row key; otherwise the key is the row's place among data
                        // rows, so worksheet row 5 gets key 2.
                        dicViewer.Add(bIndex ? (int)worksheet.Cells[i, 0].Value : i - 3, element);
                    }

                    sheet oneSheet = new sheet(worksheet.Name, variable, type, dicViewer);
                    _sheets.Add(oneSheet);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }

            return true;
        }
    }
}
