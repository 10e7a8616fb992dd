using System.Collections.Generic;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;

namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR
{
    /// <summary>
    /// An address as the report gives it (XAD).
    /// </summary>
    public class ELRAddressDTO
    {
        /// <summary>
        /// Requirements that ELRAddressDTOValidator checks on every address.
        /// </summary>
        public static List<RequiredFields> requirementList = new List<RequiredFields>() { RequiredFields.Address };

        public string myAddressType { get; set; }
        public string myAddressText { get; set; }
        public string myAddressLine2 { get; set; }
        public string myCityName { get; set; }
        public string myCounty { get; set; }
        public string myState { get; set; }
        public string myZipcode { get; set; }
        public string CensusTract { get; set; }
        public bool requiredElements { get; set; }
    }
}
