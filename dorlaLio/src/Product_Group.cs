/*
 * Stores product groups as SQLite rows keyed by PGroup_Id, each with a name.
 */
using SQLite;
using System;

namespace dorlaLio
{
    public class Product_Group
    {
        [PrimaryKey]
        public Int32 PGroup_Id { get; set; }
        public string Product_GroupName { get; set; }
    }
}
