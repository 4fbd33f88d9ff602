/*
 * Read-only holder for one parsed worksheet: its name, column names and type names as parallel
 * lists, and rows keyed by a long, each mapping column name to value.
 */
using System.Collections.Generic;
namespace Server.Git
{
    public class sheet
    {
        public string name { get; }
        public List<string> variable { get; }
        public List<string> type { get; }
        public Dictionary<long, Dictionary<string, object>> dicViewer { get; }
        public sheet(string name, List<string> variable, List<string> type, Dictionary<long, Dictionary<string, object>> dicViewer)
        {
            this.name = name;
            this.variable = variable;
            this.type = type;
            this.dicViewer = dicViewer;
        }
    }
}
