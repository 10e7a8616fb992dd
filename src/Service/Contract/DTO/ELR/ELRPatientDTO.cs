/*
 * Holds everything read for one patient: repeated values as arrays, a flat set of single-value
 * fields, and the linked provider, guardian, ordering facility and laboratories. Dates are
 * non-nullable DateTime, so an unset date reads as DateTime.MinValue. Unlike the name, guardian
 * and test DTOs, its error and requirement lists are per instance and start null.
 */
using System;
using System.Collections.Generic;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;

namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR
{
    /// <summary>
    /// A parsed patient's values, as HL7Message.RegisterMappings maps them from ELRPatient.
    /// </summary>
    public class ELRPatientDTO
    {
        /// <summary>
        /// Arrays can repeat a value: several names, phones, races, ethnic groups, addresses or
        /// tests per patient.
        /// </summary>
        public ELRPersonNameDTO[] myNames { get; set; }
        public ELRTelephoneNumberDTO[] myPhoneNumbers { get; set; }
        public ELRPatientRaceDTO[] RaceList { get; set; }
        public ELRPatientEthnicGroupDTO[] EthnicGroupList { get; set; }
        public ELRAddressDTO[] myAddresses { get; set; }
        public LabTestDTO[] myBloodLeadTests { get; set; }
        public bool requiredElements { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned, unlike ELRGuardianDTO.parserErrors.
        /// </summary>
        public List<string> parserErrors { get; set; }
        /// <summary>
        /// An instance list, whereas the address, guardian, name and test DTOs keep theirs static
        /// and shared.
        /// </summary>
        public IList<RequiredFields> requirementList { get; set; }
        /// <summary>
        /// A single area code and number alongside myPhoneNumbers, stored apart.
        /// </summary>
        public string myAreaCode { get; set; }
        public string myPhoneNumber { get; set; }
        public string myID { get; set; }
        public string provID { get; set; }
        public string myGender { get; set; }
        public string myLastname { get; set; }
        public string myFirstname { get; set; }
        public string myMiddlename { get; set; }
        /// <summary>
        /// Not nullable, so a missing birth date reads as DateTime.MinValue, which prints as
        /// 0001-01-01.
        /// </summary>
        public DateTime myBdate { get; set; }
        public string DeceasedIndicator { get; set; }
        public DateTime DeceasedDate { get; set; }
        public string EducationLevel { get; set; }
        public string EmailAddress { get; set; }
        public string MedicaidNumber { get; set; }
        public string MedicalRecordNumber { get; set; }
        public string MultipleBirthIndicator { get; set; }
        public string MultiBirthOrder { get; set; }
        public string NamePrefix { get; set; }
        public string NameSuffix { get; set; }
        public string ReligiousAffiliation { get; set; }
        public string SocialSecurityNumber { get; set; }
        public string StateIdentifier { get; set; }
        /// <summary>
        /// Plain text here; PatientIdentifierDTO holds language as a CodedValueDTO.
        /// </summary>
        public string LanguageSpoken { get; set; }
        public string RoleCode { get; set; }
        /// <summary>
        /// Single codes alongside RaceList and EthnicGroupList, which can hold several.
        /// </summary>
        public string RaceCode { get; set; }
        public string EthnicityCode { get; set; }
        public ELRProviderDTO Provider { get; set; }
        public ELRGuardianDTO PatientGuardian { get; set; }
        public ELRMedicalOrganizationDTO PatientMedicalOrganization { get; set; }
        public ELRProducerLaboratoryDTO AnalysisLaboratory { get; set; }
        public ELRProducerLaboratoryDTO ReferralLaboratory { get; set; }
        public string ParserErrorString { get; set; }
        public string PatientNote { get; set; }
    }
}
