using System.Collections.Generic;

namespace DRALETO.Mobile.Models
{
    /// <summary>
    /// A document written as one CSV file per sheet.
    /// </summary>
    public class CsvDocumentData
    {
        public string FileName { get; set; }
        public IEnumerable<CsvSheetData> Sheets { get; set; }
    }

    public class CsvSheetData
    {
        public string SheetTitle { get; set; }
        public IEnumerable<string> SheetHeaders { get; set; }
        public IEnumerable<IEnumerable<string>> SheetRows { get; set; }
    }
}
