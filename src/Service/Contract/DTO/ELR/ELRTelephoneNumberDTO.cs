namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR
{
    /// <summary>
    /// One telephone number as the report gives it (XTN).
    /// </summary>
    public class ELRTelephoneNumberDTO
    {
        public string AreaCode { get; set; }
        public string CountryCode { get; set; }
        public string PhoneNumber { get; set; }
        public string PhoneType { get; set; }
        public string EquipmentType { get; set; }
        public string Extension { get; set; }
        public string CommunicationUseCode { get; set; }
    }
}
