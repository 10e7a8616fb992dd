/*
 * Holds the ordering provider's name parts, provider code, area code and number stored separately,
 * and an address list that starts null.
 */
using System.Collections.Generic;

namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR
{
    /// <summary>
    /// The ordering provider of a report.
    /// </summary>
    public class ELRProviderDTO
    {
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string NamePrefix { get; set; }
        public string NameSuffix { get; set; }
        public string Degree { get; set; }
        public string ProviderCode { get; set; }
        public string AreaCode { get; set; }
        public string PhoneNumber { get; set; }
        public List<ELRAddressDTO> AddressList { get; set; }
    }
}
