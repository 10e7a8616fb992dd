/*
 * Holds one reported blood lead test as raw strings, plus received, analysis and tiered dates.
 * Problems are collected in parserErrors, which starts empty. Requirements is static, so adding
 * OrderingProvider to it changes it for every test.
 */
using System;
using System.Collections.Generic;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;

namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR
{
    /// <summary>
    /// One blood lead test as the report gives it. DateTime.MinValue marks an unset date.
    /// </summary>
    public class LabTestDTO
    {
        /// <summary>
        /// Requirements that LabTestDTOValidator checks, in this order; a caller that needs the
        /// ordering provider adds RequiredFields.OrderingProvider.
        /// </summary>
        public static List<RequiredFields> Requirements = new List<RequiredFields>() { RequiredFields.CollectionDate, RequiredFields.SpecimenSource, RequiredFields.SpecimenResult };

        public string myID { get; set; }
        public string myPatient { get; set; }
        public string myProvider { get; set; }
        public string TestMethod { get; set; }
        public string ObservationIdentifier { get; set; }
        public string ObservationName { get; set; }
        public string ObservationCodingSystem { get; set; }
        public string LabMethod { get; set; }
        public string ReferringLabName { get; set; }
        public string ReferringLabID { get; set; }
        public string AnalyzingLabName { get; set; }
        public string AnalyzingLabID { get; set; }
        public string LaboratoryCode { get; set; }
        public string ResultTypeCode { get; set; }
        /// <summary>
        /// The result as text, with any comparator such as "&lt;" kept apart in ResultComparator.
        /// </summary>
        public string TestResultString { get; set; }
        public string TestResultsCode { get; set; }
        public string ResultComparator { get; set; }
        public string TestUnits { get; set; }
        public string TestReason { get; set; }
        public string FundingSourceCode { get; set; }
        public string SiteCode { get; set; }
        /// <summary>
        /// Printed by the example program as the draw date. DateTime.MinValue when unset.
        /// </summary>
        public DateTime TieredDate { get; set; }
        public DateTime AnalysisDate { get; set; }
        public DateTime ReceivedDate { get; set; }
        public bool requiredElements { get; set; }
        public List<string> parserErrors { get; set; } = new List<string>();

        /// <summary>
        /// Builds one labelled line: ("TestUnits", "missing") adds "Field: TestUnits: missing".
        /// </summary>
        public void addValidationError(string fieldName, string errorMessage)
        {
            parserErrors.Add("Field: " + fieldName + ": " + errorMessage);
        }
    }
}
