/*
 * Integration tests for XlsxToJson.ChangeScript against the PostgreSQL database at
 * STATICS.EXCEL_SQL_URL. Each test writes .xlsx files into a temporary folder through Write and
 * runs the conversion through Run. It then compares the returned string exactly and reads back
 * tables and rows of schema excel through Query.
 */
using ClosedXML.Excel;
using Npgsql;
using Server.Git;
using Server.System;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
namespace Server.Tests
{
    //ChangeScript 는 매번 스키마 excel 을 다시 만들므로 모두 한 클래스에 두어 차례로 돌린다.
    public class XlsxToJsonTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own empty folder, which
        /// Dispose deletes with its contents.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        //1행 컬럼명, 2행 비움, 3행 타입, 4행부터 데이터
        private void Write(string file, params (string name, object[][] rows)[] sheets)
        {
            using (var workbook = new XLWorkbook())
            {
                foreach (var (name, rows) in sheets)
                {
                    var worksheet = workbook.AddWorksheet(name);
                    for (int i = 0; i < rows.Length; i++)
                        for (int j = 0; j < rows[i].Length; j++)
                            worksheet.Cell(i + 1, j + 1).Value = XLCellValue.FromObject(rows[i][j]);
                }
                workbook.SaveAs(Path.Combine(_folder, file));
            }
        }

        private static string Run(string path)
        {
            return new XlsxToJson { repositoryPath = path }.ChangeScript();
        }

        /// <summary>
        /// Opens a new connection per call and reads only the first column with GetString, so every
        /// query casts or concatenates its result to text.
        /// </summary>
        private static List<string> Query(string query)
        {
            var rows = new List<string>();
            using (var connection = new NpgsqlConnection(STATICS.EXCEL_SQL_URL))
            {
                connection.Open();
                using (var reader = new NpgsqlCommand(query, connection).ExecuteReader())
                {
                    while (reader.Read())
                        rows.Add(reader.GetString(0));
                }
            }
            return rows;
        }

        [Fact]
        public void ChangeScriptJoinsEveryWorkbookAndMirrorsThemIntoSchemaExcel()
        {
            Write("game.xlsx",
                ("Item", new[]
                {
                    new object[] { "index", "name", "price", "rare", "kind", "at", "count" },
                    new object[] { "번호" },
                    new object[] { "long", "string", "float", "bool", "enum", "time", "int" },
                    new object[] { 3, "Tom's sword", 2.5, true, 2, null, null },
                    new object[] { 8, "Shield", 10, false, 1, new DateTime(2025, 6, 7, 8, 9, 10), 4 },
                }),
                ("Monster", new[]
                {
                    new object[] { "name", "info", "note", "exp" },
                    new object[] { },
                    new object[] { "string", "json", "text", "long" },
                    new object[] { "Orc", "{\"hp\":100}", "green", 7 },
                }));
            Directory.CreateDirectory(Path.Combine(_folder, "sub"));
            // A workbook in a subfolder checks that files are found recursively; sorted after
            // game.xlsx, its sheet comes last in the output.
            Write("sub/skill.xlsx", ("Skill", new[] { new object[] { "index", "name" }, new object[] { }, new object[] { "long", "string" }, new object[] { 10, "Fire" } }));

            // Row keys come from index where a sheet has one (3, 8, 10) and are 0 for Monster,
            // which lacks it; Item's filled second row is ignored like the empty ones, and the
            // date comes out as ISO text.
            Assert.Equal("""
                {"Item":{"3":{"index":3,"name":"Tom's sword","price":2.5,"rare":true,"kind":2,"at":null,"count":null},"8":{"index":8,"name":"Shield","price":10,"rare":false,"kind":1,"at":"2025-06-07T08:09:10","count":4}},"Monster":{"0":{"name":"Orc","info":"{\"hp\":100}","note":"green","exp":7}},"Skill":{"10":{"index":10,"name":"Fire"}}}
                """, Run(_folder));
            // Sheet names become lowercase tables in schema excel with columns in sheet order;
            // long is expected as integer for index but bigint for exp, enum as smallint and json
            // as character varying.
            Assert.Equal(new[]
            {
                "item: index integer, name character varying, price real, rare boolean, kind smallint, at timestamp without time zone, count integer",
                "monster: name character varying, info character varying, note text, exp bigint",
                "skill: index integer, name character varying",
            }, Query("SELECT table_name || ': ' || string_agg(column_name || ' ' || data_type, ', ' ORDER BY ordinal_position) FROM information_schema.columns WHERE table_schema = 'excel' GROUP BY table_name ORDER BY table_name"));
            // In row text, blank cells are empty fields, booleans print t or f, and fields with
            // spaces or quotes are double-quoted.
            Assert.Equal(new[] { "(3,\"Tom's sword\",2.5,t,2,,)", "(8,Shield,10,f,1,\"2025-06-07 08:09:10\",4)" }, Query("SELECT t::text FROM excel.item t ORDER BY index"));
            Assert.Equal(new[] { "(Orc,\"{\"\"hp\"\":100}\",green,7)" }, Query("SELECT t::text FROM excel.monster t"));
            Assert.Equal(new[] { "(10,Fire)" }, Query("SELECT t::text FROM excel.skill t"));

            //엑셀이 없는 폴더는 SQL 을 건드리지 않는다.
            Assert.Equal("{}", Run(Directory.CreateTempSubdirectory().FullName));
            Assert.Equal(new[] { "(10,Fire)" }, Query("SELECT t::text FROM excel.skill t"));
        }

        [Fact]
        public void BlankTypeCellMakesChangeScriptReturnEmpty()
        {
            // The type row has one entry for two columns, leaving name without a type.
            Write("bad.xlsx", ("Bad", new[] { new object[] { "index", "name" }, new object[] { }, new object[] { "long" }, new object[] { 1, "a" } }));
            Assert.Equal("", Run(_folder));
        }

        [Fact]
        public void UnknownTypeLeavesSchemaExcelWithoutTablesButKeepsTheJson()
        {
            Write("odd.xlsx", ("Odd", new[] { new object[] { "name", "rate" }, new object[] { }, new object[] { "string", "double" }, new object[] { "a", 0.5 } }));
            // double is not a known type name, yet the JSON still comes back while schema excel is
            // left with no tables.
            Assert.Equal("""{"Odd":{"0":{"name":"a","rate":0.5}}}""", Run(_folder));
            Assert.Empty(Query("SELECT table_name::text FROM information_schema.tables WHERE table_schema = 'excel'"));
        }
    }
}
