using System.Collections.Generic;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;

namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR
{
    /// <summary>
    /// One person name as the report gives it (XPN).
    /// </summary>
    public class ELRPersonNameDTO
    {
        /// <summary>
        /// Requirements that ELRPersonNameDTOValidator checks, in this order.
        /// </summary>
        public static List<RequiredFields> Requirements = new List<RequiredFields>() { RequiredFields.LastName, RequiredFields.FirstName };

        public string NameRepresentationCode { get; set; }
        public string NameTypeCode { get; set; }
        public string PersonLastName { get; set; }
        public string PersonFirstName { get; set; }
        public string PersonMiddleNameOrMiddleInitial { get; set; }
        public string PersonNamePrefix { get; set; }
        public string PersonNameSuffix { get; set; }
        public string PersonDegree { get; set; }
        public List<string> ParserErrors { get; set; } = new List<string>();
        public bool RequiredElements { get; set; }
    }
}
