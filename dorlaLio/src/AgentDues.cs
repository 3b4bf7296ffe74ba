/*
 * Carries one date paired with a decimal due amount.
 */
using System;

namespace dorlaLio
{
    public class AgentDues
    {
        public DateTime Tdate { get; set; }
        public decimal Due { get; set; }
    }
}
