/*
 * Holds one next-of-kin from a report, with its own address and the parser messages about it. The
 * requirement list is static, so every guardian shares it.
 */
using System.Collections.Generic;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;

namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR
{
    /// <summary>
    /// The patient's next of kin (NK1), kept as the guardian.
    /// </summary>
    public class ELRGuardianDTO
    {
        /// <summary>
        /// Requirements that ELRGaurdianValidator checks.
        /// </summary>
        public static List<RequiredFields> requirementList = new List<RequiredFields>() { RequiredFields.GuardianName };

        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string NamePrefix { get; set; }
        public string NameSuffix { get; set; }
        public string Degree { get; set; }
        /// <summary>
        /// Area code and number are kept apart, whereas GuardianNameDTO has one Phone string.
        /// </summary>
        public string AreaCode { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Kept as the reported text. GuardianNameDTO.Relationship instead needs a
        /// PersonRelationshipType number.
        /// </summary>
        public string RelationshipType { get; set; }
        public ELRAddressDTO GuardianAddress { get; set; }
        /// <summary>
        /// Starts as an empty list, so messages can be added without creating it.
        /// </summary>
        public List<string> parserErrors { get; set; } = new List<string>();
        public bool requiredElements { get; set; }
    }
}
