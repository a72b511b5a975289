// Stand-in for the MYOB AccountRight SDK: version 2 general ledger job contract.
using System;

namespace MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger
{
    public class Job
    {
        public Guid UID { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool? IsActive { get; set; }
        public decimal PercentComplete { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? FinishDate { get; set; }
    }
}
