/*
 * Rebuilds a PostgreSQL schema named excel from parsed sheets, with one table per sheet, one
 * column per variable and one row per entry. DataUpdate first drops and recreates the schema as
 * its own command. It then joins a CREATE TABLE and a multi-row INSERT for every sheet into one
 * text batch and runs that batch once. QuoteIdentifier supplies table and column names, and each
 * cell becomes SQL text by its type name, through NumericLiteral or inline quoting. Failures after
 * the connection is created are logged, not thrown to the caller.
 */
using NLog;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Globalization;
using Server.System;
namespace Server.Git
{
    public class ExcelSQL
    {
        private static readonly NLog.ILogger logger = LogManager.GetCurrentClassLogger();
        private List<sheet> sheets { set; get; }
        public ExcelSQL(List<sheet> sheets)
        {
            this.sheets = sheets;
        }
        public void DataUpdate()
        {
            //sql querySql는 한번에 실행하자.
            //처음엔 무조건 스키마 excel제거.
            //컬럼명을 키 타입을 타입 데이터로 삽생성 후 데이터 넣기.

            //접속 부분
            using (var connection = new NpgsqlConnection(STATICS.EXCEL_SQL_URL))
            {
                try
                {
                    connection.Open();

                    string query;
                    string sTable = "CREATE TABLE excel.";
                    string sData = "INSERT INTO excel.";
                    // CASCADE removes every table from the previous run, so each update starts
                    // from an empty schema owned by the manager role.
                    query = "DROP SCHEMA excel CASCADE;CREATE SCHEMA excel AUTHORIZATION manager;";
                    ExecuteNonQuery(connection, query);
                    query = "";

                    // For a sheet Item with columns index (long) and name (string), this loop
                    // yields CREATE TABLE excel."item"(index SERIAL PRIMARY KEY,"name"
                    // VARCHAR(255) ); followed by INSERT INTO excel."item"(index, "name") VALUES
                    // (1, 'Sword');.
                    for (int i = 0; i < sheets.Count; i++)
                    {
                        string temp = "";
                        string column = "(";
                        temp += sTable;
                        temp += QuoteIdentifier(sheets[i].name) + "(";

                        for (int j = 0; j < sheets[i].variable.Count; j++)
                        {
                            // A long column named index becomes the serial primary key and is
                            // written with no leading comma, matching its place as the first
                            // column; its cell values are still inserted explicitly.
                            if (sheets[i].type[j] == "long" && sheets[i].variable[j] == "index")
                            {
                                temp += "index SERIAL PRIMARY KEY";
                                column += "index";
                                continue;
                            }
                            if (j != 0)
                            {
                                temp += ',';
                                column += ", ";
                            }

                            string columnName = QuoteIdentifier(sheets[i].variable[j]);
                            // Type names arrive in lowercase from the sheet's type row; enum is
                            // stored as a two-byte integer and json as bounded varchar.
                            switch (sheets[i].type[j])
                            {
                                case "bool": temp += $"{columnName} BOOL "; break;
                                case "int": temp += $"{columnName} INT "; break;
                                case "long": temp += $"{columnName} BIGINT "; break;
                                case "float": temp += $"{columnName} FLOAT4 "; break;
                                case "json": temp += $"{columnName} VARCHAR(255) "; break;

                                //일단 int로하자.
                                case "enum": temp += $"{columnName} INT2 "; break;

                                case "string": temp += $"{columnName} VARCHAR(255) "; break;

                                case "text": temp += $"{columnName} TEXT "; break;
                                case "time": temp += $"{columnName} timestamp "; break;
                                default: logger.Error("unknown data " + sheets[i].type[j]); break;
                            }

                            column += columnName;
                        }

                        temp += ");\n";
                        column += ") VALUES ";

                        // bFirst keeps a comma from going before the first row tuple, so rows are
                        // joined as (..), (..).
                        bool bFirst = true;
                        foreach (var kvp in sheets[i].dicViewer)
                        {
                            if (bFirst == true)
                            {
                                bFirst = !bFirst;
                            }
                            else
                            {
                                column += ", ";
                            }

                            column += "(";

                            for (int j = 0; j < sheets[i].variable.Count; j++)
                            {
                                if (j != 0)
                                {
                                    column += ", ";
                                }
                                //실제 값 삽입. 이건 타입에 따라 다르다.
                                switch (sheets[i].type[j])
                                {
                                    case "bool":
                                    case "int":
                                    case "long":
                                    case "float":
                                    // Numeric types go through NumericLiteral, so values are
                                    // written in invariant culture and null cells become NULL.
                                    case "enum": column += NumericLiteral(sheets[i].type[j], kvp.Value[sheets[i].variable[j]]); break;
                                    case "string":
                                    case "text":
                                    case "json":
                                        // Embedded single quotes are doubled, so O'Neil becomes
                                        // 'O''Neil'; a null cell gives an empty quoted string
                                        // instead of NULL.
                                        column += $"'{kvp.Value[sheets[i].variable[j]]?.ToString().Replace("'", "''")}'"; break;
                                    // The cell must hold a DateTime for the cast to work; it is
                                    // written as year-month-day with a 24-hour time to the second.
                                    case "time": column += kvp.Value[sheets[i].variable[j]] == null ? "NULL" : "'" + ((DateTime)kvp.Value[sheets[i].variable[j]]).ToString("yyyy-MM-dd HH:mm:ss") + "'"; break;
                                    default: logger.Error("unknown data value " + sheets[i].type[j]); continue;
                                }


                            }

                            column += ")";
                        }

                        column += ";";

                        query += temp;
                        query += sData;
                        query += QuoteIdentifier(sheets[i].name);
                        query += column;
                    }
                    // All the creates and inserts run as one command after the schema reset.
                    ExecuteNonQuery(connection, query);
                }
                catch (Exception ex)
                {
                    logger.Error("Error: " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Lowercases only ASCII A to Z, matching how PostgreSQL folds unquoted names, then doubles
        /// any double quote and wraps the result in double quotes, so My"Sheet gives "my""sheet".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            var chars = name.ToCharArray();
            for (int k = 0; k < chars.Length; k++)
            {
                if (chars[k] >= 'A' && chars[k] <= 'Z')
                    chars[k] = (char)(chars[k] + 32);
            }
            return "\"" + new string(chars).Replace("\"", "\"\"") + "\"";
        }
        /// <summary>
        /// null gives NULL for every type. bool gives TRUE or FALSE, float gives a quoted
        /// round-trip double such as '1.5', and int, long and enum give a whole number through
        /// Convert.ToInt64, so 3.0 becomes 3.
        /// </summary>
        private static string NumericLiteral(string type, object value)
        {
            if (value == null)
                return "NULL";
            switch (type)
            {
                case "bool": return Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? "TRUE" : "FALSE";
                case "float": return "'" + Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture) + "'";
                default: return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// Logs the full SQL text before running it; any database error passes up to DataUpdate's
        /// catch.
        /// </summary>
        private void ExecuteNonQuery(NpgsqlConnection connection, string query)
        {
            using (var command = new NpgsqlCommand(query, connection))
            {
                logger.Info(query);
                command.ExecuteNonQuery();
            }
        }
    }
}
