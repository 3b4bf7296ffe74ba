/*
 * Data shapes for orders. OrderMast carries a chosen date, time and shift, the agent, route and
 * transaction ids, a list of Product_Item entries and a result string. Orders holds one order
 * record with its dates, amounts, ids and per-line values.
 */
using System;
using System.Collections.Generic;

namespace dorlaLio
{
    public class OrderMast
    {
        public int selectedTime { get; set; }
        public int selectedShift { get; set; }
        public DateTime selectedDate { get; set; }
        public Int32 Agent_ID { get; set; }
        /// <summary>
        /// Each Product_Item carries its own Qty, rate, tax, discount and Amount fields.
        /// </summary>
        public List<Product_Item> checkoutpapers { get; set; }
        public string result { get; set; }
        public Int32 Route_ID { get; set; }
        public Int32 Trans_ID { get; set; }
        public bool Ismodify { get; set; }
    }

    public class Orders
    {
        public DateTime Order_Date { get; set; }
        public string Order_No { get; set; }
        public string Islocked { get; set; }
        public string TransType { get; set; }
        public int Shift { get; set; }
        public string Address { get; set; }
        public int Trans_ID { get; set; }
        public int Order_Type { get; set; }
        public int Sale_Type_id { get; set; }
        public string PayIDs { get; set; }
        public decimal billAmount { get; set; }
        public string deletedItems { get; set; }
        public string Indent_No { get; set; }
        public int RTrans_ID { get; set; }
        public Int32 Route_ID { get; set; }
        public Int32 Supervisor_ID { get; set; }
        public DateTime TDate { get; set; }
        /// <summary>
        /// frdt and todt are separate DateTime values beside Order_Date and TDate.
        /// </summary>
        public DateTime frdt { get; set; }
        public DateTime todt { get; set; }
        public Int16 Batch_ID { get; set; }
        public Int32 Agent_ID { get; set; }
        public string Entry_Ref { get; set; }
        public double Paid_amount { get; set; }
        public string Ids { get; set; }
        /// <summary>
        /// The line values here are strings whose names parallel OrderItem's properties (itemids,
        /// disps, cards, rets, dams, frees, unitRates, discounts, tax). OrderItem keeps the same
        /// values as int and decimal.
        /// </summary>
        public string itemids { get; set; }
        public string disps { get; set; }
        public string cards { get; set; }
        public string rets { get; set; }
        public string dams { get; set; }
        public string frees { get; set; }
        public string unitRates { get; set; }
        public string discounts { get; set; }
        public string tax { get; set; }
        public string Title { get; set; }
        public string ShiftName { get; set; }
    }
}
