/*
 * Holds an address whose city and state are vocabulary id and text pairs; ValidatedAddressDTO adds
 * a county.
 */
using DALRIVIK.Lead.HHLPSS.Service.Contract.Common;

namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.Environmental
{
    public class AddressDTO
    {
        /// <summary>
        /// Street lines and zip stay free text.
        /// </summary>
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public IdDescriptionDTO City { get; set; }
        public IdDescriptionDTO State { get; set; }
        public string Zip { get; set; }
    }

    /// <summary>
    /// An address that also carries its county.
    /// </summary>
    public class ValidatedAddressDTO : AddressDTO
    {
        public IdDescriptionDTO County { get; set; }
    }
}
