/*
 * PostgreSQL connection string from EXCEL_SQL_URL, else a local default, read once at type
 * initialization.
 */
using System;
namespace Server.System
{
    public static class STATICS
    {
        //db/schema.sql 과 맞춘 기본값
        public static readonly string EXCEL_SQL_URL = Environment.GetEnvironmentVariable("EXCEL_SQL_URL")
            ?? "Host=localhost;Username=manager;Password=manager;Database=game";
    }
}
