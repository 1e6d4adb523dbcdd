/*
 * Holds one eDIS request's outcome as plain string properties with no checks; the JSON in the
 * page's hidden field uses the same names dpId, Status and ScripDetails.
 */
namespace FT.GenericBL
{
    // eDIS request response handed to the front end
    public class EDISReqResp
    {
        public string Depository { get; set; }
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public string BrokerOrdrNo { get; set; }
        public string RefNum { get; set; }
        public string dpId { get; set; }
        public string Status { get; set; }
        public string TransRefNum { get; set; }
        public string ScripDetails { get; set; }
    }
}
