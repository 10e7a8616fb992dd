/*
 * Holds one HL7 message. The integer identifiers default to 0 until assigned. MessagePatient holds
 * the values as read, and ParsedPatient the surveillance record built from them.
 */
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ClinicalCase;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;

namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR
{
    /// <summary>
    /// An HL7 message's values, as HL7Message.RegisterMappings maps them.
    /// </summary>
    public class HL7MessageDTO
    {
        public int MessageIdentifier { get; set; }
        public int FileIdentifier { get; set; }
        public bool FileBased { get; set; }
        public string MessageText { get; set; }
        public string ProcessingErrorString { get; set; }
        public bool MessageParseError { get; set; }
        public int PatientIdentifier { get; set; }
        public int BloodTestIdentifier { get; set; }
        public int GuardianIdentifier { get; set; }
        public int ProviderIdentifier { get; set; }
        public int OrderFacilityIdentifier { get; set; }
        public int LaboratoryIdentifier { get; set; }
        public ELRPatientDTO MessagePatient { get; set; }
        /// <summary>
        /// PatientRejectReason on this record is empty when it may be stored.
        /// </summary>
        public PatientInfoDTO ParsedPatient { get; set; }
        public bool ParserError { get; set; }
        /// <summary>
        /// Raw MSH-12 text. EnumFormatters.ParseVersionString gives VERSION_UNSUPPORTED for
        /// anything other than "2.3.1" and "2.5.1".
        /// </summary>
        public string MessageVersionRaw { get; set; }
        public HL7MessageVersion MessageVersion { get; set; }
        public bool IsHeldRecord { get; set; }
    }
}
