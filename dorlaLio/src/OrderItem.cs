/*
 * Holds one order line for a product id, with five decimal quantity fields plus unit rate,
 * discount and tax values.
 */
namespace dorlaLio
{
   public class OrderItem
    {
        public int Id { get; set; }
        public int Product_ID { get; set; }
        public decimal DispQty { get; set; }
        public decimal CardQty { get; set; }
        public decimal RetQty { get; set; }
        public decimal DamQty { get; set; }
        public decimal FreeQty { get; set; }
        public decimal UnitRate { get; set; }
        public decimal Discount { get; set; }
        public decimal tax { get; set; }

    }
}
