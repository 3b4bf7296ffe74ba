/*
 * Data holders for a file upload. FileMast carries the file bytes, its name, the ids and a result
 * string, along with a sequence of ExcelColumn_Properties. Each of those pairs a contact column
 * with an Excel column and lists names through ExcelColName_Properties.
 */
using System;
using System.Collections.Generic;

namespace dorlaLio
{
    public class ExcelColumn_Properties
    {
        public string Dtype { get; set; }
        public string ContactColumn { get; set; }
        public string ExcelColumn { get; set; }
        public List<ExcelColName_Properties> ExcelFileColumns { get; set; }
        public string dummyCol { get; set; }
        public string DatabaseCol { get; set; }
        public int NoofExcelMobileRows { get; set; }
        public int NoofExcelEmailRows { get; set; }
    }

    public class ExcelColName_Properties
    {
        public string ExcelColName { get; set; }

    }
   

    public class FileMast
    {
        public string description { get; set; }
        public string ptype { get; set; }
        /// <summary>
        /// The raw file contents as a byte array.
        /// </summary>
        public byte[] filedata { get; set; }
        public Int32 Agent_ID { get; set; }
        public Int32 empId { get; set; }
        public string FileName { get; set; }
        public string result { get; set; }
        /// <summary>
        /// Holds one ExcelColumn_Properties entry per column mapping.
        /// </summary>
        public IEnumerable<ExcelColumn_Properties> exData { get; set; }
        public Int32 noofExcelMobileRows { get; set; }
        public Int32 noofExcelEmailRows { get; set; }

    }
}
