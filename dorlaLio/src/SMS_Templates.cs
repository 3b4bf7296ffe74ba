/*
 * Holds one SMS template: its name and message text, employee id, host, device type and posting
 * time, plus result fields.
 */
using System;

namespace dorlaLio
{
    public class SMS_Templates
    {
        public Int32 Id { get; set; }

        public Int32 Emp_ID { get; set; }
        public string TemplateName { get; set; }
        public string Message { get; set; }
        public string User_Host { get; set; }
        public DateTime Posted_Time { get; set; }
        public string Device_Type { get; set; }
        public string result { get; set; }
        public string result_status { get; set; }
    }
}
