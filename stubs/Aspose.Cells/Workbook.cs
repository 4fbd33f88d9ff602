// Stand-in for Aspose.Cells, which needs a paid licence: only the members that ExcelManager calls,
// reading .xlsx workbooks through ClosedXML. Rows and columns are zero-based, as in Aspose.Cells.
using ClosedXML.Excel;
using System;
namespace Aspose.Cells
{
    public class Workbook
    {
        public WorksheetCollection Worksheets { get; }
        public Workbook(string path)
        {
            Worksheets = new WorksheetCollection(new XLWorkbook(path));
        }
    }

    public class WorksheetCollection
    {
        private readonly XLWorkbook _workbook;
        public WorksheetCollection(XLWorkbook workbook)
        {
            _workbook = workbook;
        }
        public int Count { get { return _workbook.Worksheets.Count; } }
        public Worksheet this[int index] { get { return new Worksheet(_workbook.Worksheet(index + 1)); } }
    }

    public class Worksheet
    {
        private readonly IXLWorksheet _worksheet;
        public Worksheet(IXLWorksheet worksheet)
        {
            _worksheet = worksheet;
        }
        public string Name { get { return _worksheet.Name; } }
        public Cells Cells { get { return new Cells(_worksheet); } }
    }

    public class Cells
    {
        private readonly IXLWorksheet _worksheet;
        public Cells(IXLWorksheet worksheet)
        {
            _worksheet = worksheet;
        }
        //값이 있는 마지막 행/열, 없으면 -1
        public int MaxDataRow { get { return (_worksheet.LastRowUsed(XLCellsUsedOptions.Contents)?.RowNumber() ?? 0) - 1; } }
        public int MaxDataColumn { get { return (_worksheet.LastColumnUsed(XLCellsUsedOptions.Contents)?.ColumnNumber() ?? 0) - 1; } }
        public Cell this[int row, int column] { get { return new Cell(_worksheet.Cell(row + 1, column + 1).Value); } }
    }

    public class Cell
    {
        private readonly XLCellValue _value;
        public Cell(XLCellValue value)
        {
            _value = value;
        }
        public object Value
        {
            get
            {
                switch (_value.Type)
                {
                    case XLDataType.Blank: return null;
                    case XLDataType.Boolean: return _value.GetBoolean();
                    case XLDataType.DateTime: return _value.GetDateTime();
                    case XLDataType.Number:
                        double number = _value.GetNumber();
                        if (number == Math.Floor(number) && number >= int.MinValue && number <= int.MaxValue)
                            return (int)number;
                        return number;
                    default: return _value.ToString();
                }
            }
        }
    }
}
