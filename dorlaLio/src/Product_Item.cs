/*
 * Stores products as SQLite rows keyed by Product_ID. Each row has rate, tax percentage, discount,
 * quantity and amount values, plus the PGroup_Id that links it to a Product_Group.
 */
using SQLite;
using System;

namespace dorlaLio
{
    public class Product_Item
    {
        [PrimaryKey]
        public Int32 Product_ID { get; set; }
        public string Product_Name { get; set; }
        public Decimal rate { get; set; }
        public Decimal Tax_Percentage { get; set; }
        public Decimal Discount { get; set; }
        public Decimal Qty { get; set; }
        public Decimal Amount { get; set; }
        public Int32 PGroup_Id { get; set; }
        public string reslt { get; set; }
    }
}
