/*
 * Data shapes for the surveillance record built from one reported patient, holding only
 * properties. PatientInfoDTO gathers an identifier, addresses, blood tests, a provider, an
 * institution and guardians. Most coded values are IdDescriptionDTO pairs, so each carries a
 * vocabulary id and its display text. Lists and nested objects start null except LanguageSpoken,
 * so code that fills a record must create them first.
 */
using System;
using System.Collections.Generic;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Common;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.Environmental;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.UserManagement;

namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ClinicalCase
{
    /// <summary>
    /// The surveillance record built from one reported patient.
    /// </summary>
    public class PatientInfoDTO
    {
        public PatientIdentifierDTO Patient { get; set; }
        /// <summary>
        /// Null until assigned, like BloodTestList and GuardianList; the property has no
        /// initializer.
        /// </summary>
        public List<ValidatedAddressDTO> AddressList { get; set; }
        public List<BloodTestDTO> BloodTestList { get; set; }
        public ProviderNameDTO Provider { get; set; }
        public RecordOrgDTO Institution { get; set; }
        public List<GuardianNameDTO> GuardianList { get; set; }
        public string PatientNote { get; set; }

        /// <summary>
        /// Empty when the record may be stored, else why it is rejected.
        /// </summary>
        public string PatientRejectReason { get; set; }
    }

    /// <summary>
    /// Who the patient is: name, birth date, vocabulary-coded sex, ethnicity and races, and
    /// identifying numbers.
    /// </summary>
    public class PatientIdentifierDTO
    {
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public IdDescriptionDTO Sex { get; set; }
        public IdDescriptionDTO Ethnicity { get; set; }
        /// <summary>
        /// A list, because a patient can report more than one race.
        /// </summary>
        public List<IdDescriptionDTO> Race { get; set; }
        /// <summary>
        /// The only property here created with the object, so LanguageSpoken.CodedValue can be set
        /// without a null check.
        /// </summary>
        public CodedValueDTO LanguageSpoken { get; set; } = new CodedValueDTO();
        public string SSN { get; set; }
        /// <summary>
        /// Defaults to false when nothing sets it.
        /// </summary>
        public bool Twin { get; set; }
        public string MedicaidNo { get; set; }
        public string TelephoneText { get; set; }
    }

    /// <summary>
    /// One blood lead test as stored. The two laboratories are LabDTO name and CLIA pairs.
    /// </summary>
    public class BloodTestDTO
    {
        /// <summary>
        /// The dates are nullable here, whereas LabTestDTO marks an unset date with
        /// DateTime.MinValue, so the two mark absence differently.
        /// </summary>
        public DateTime? DateDrawn { get; set; }
        public DateTime? DateReceived { get; set; }
        public DateTime? DateAnalyzed { get; set; }
        public string LabSampleNo { get; set; }
        public LabDTO TestLaboratary { get; set; }
        public LabDTO ReferralLaboratary { get; set; }

        /// <summary>
        /// The numeric result; null when the result is not a number, which NoResult then holds.
        /// </summary>
        public decimal? Result { get; set; }
        public IdDescriptionDTO NoResult { get; set; }
        public IdDescriptionDTO Detection { get; set; }
        public IdDescriptionDTO SampleType { get; set; }
        public IdDescriptionDTO BloodSampleType { get; set; }
        public IdDescriptionDTO LabMethod { get; set; }
        public IdDescriptionDTO FundingSource { get; set; }
        public IdDescriptionDTO SiteCode { get; set; }
    }

    /// <summary>
    /// Relationship stores the PersonRelationshipType number: 0 is AdoptedFather and 15 is Mother.
    /// </summary>
    public class GuardianNameDTO
    {
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }

        /// <summary>
        /// A PersonRelationshipType value.
        /// </summary>
        public int? Relationship { get; set; }
        public string Phone { get; set; }
    }

    /// <summary>
    /// Institution here is plain text, unlike PatientInfoDTO.Institution, which is a RecordOrgDTO.
    /// </summary>
    public class ProviderNameDTO
    {
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string PhoneNo { get; set; }
        public string NPI { get; set; }
        public string Institution { get; set; }
    }
}
