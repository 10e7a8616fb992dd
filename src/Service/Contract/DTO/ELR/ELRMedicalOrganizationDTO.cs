namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR
{
    /// <summary>
    /// The ordering facility of a report.
    /// </summary>
    public class ELRMedicalOrganizationDTO
    {
        public string OrganizationName { get; set; }
        public string OrganizationCodeIdentifier { get; set; }
        public string OrganizationType { get; set; }
        public string OrganizationRoleCode { get; set; }
        public string OrganizationAreaCode { get; set; }
        public string OrganizationPhoneNumber { get; set; }
        public ELRAddressDTO OrganizationAddress { get; set; }
    }

    /// <summary>
    /// A laboratory named in a report.
    /// </summary>
    public class ELRProducerLaboratoryDTO
    {
        public string LaboratoryCodeIdentifier { get; set; }
        public string LaboratoryName { get; set; }
    }
}
