/*
 * Loads every .xlsx file found under repositoryPath and returns an empty string as soon as one
 * fails to load. When at least one loads, it rebuilds the excel database schema from all collected
 * sheets and returns JSON that maps sheet name to row key to column values.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
namespace Server.Git
{
    public class XlsxToJson : AbstractGit
    {
        public override string ChangeScript()
        {
            //0번경로에서 엑셀을 가져오자.
            var files = GetFiles(repositoryPath, ".xlsx");

            Dictionary<string, Dictionary<long, Dictionary<string, object>>> dicViewer = new Dictionary<string, Dictionary<long, Dictionary<string, object>>>();
            List<sheet> sheets = null;
            List<sheet> allSheets = new List<sheet>();
            for (int i = 0; i < files.Count; i++)
            {
                var excel = new ExcelManager(files[i]);
                if (excel.Play())
                {
                    sheets = excel.sheets;
                    allSheets.AddRange(sheets);
                    for (int j = 0; j < sheets.Count; j++)
                    {
                        // Sheet names must be unique across all files, because Dictionary.Add
                        // throws on a repeated name.
                        dicViewer.Add(sheets[j].name, sheets[j].dicViewer);
                    }
                }
                else
                {
                    return "";
                }
            }

            //SQL에 넣는다. 일단 컬럼명 타입을 찾아서 동적으로 바꾸자.
            if (sheets != null)
            {
                var sql = new ExcelSQL(allSheets);
                sql.DataUpdate();
            }

            return JsonConvert.SerializeObject(dicViewer);
        }
    }
}
