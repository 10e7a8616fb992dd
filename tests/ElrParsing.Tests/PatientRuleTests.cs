/*
 * Pins single rules of the 2.3.1 and 2.5.1 message mappings, and of the record built from a
 * patient, each with the smallest input that shows it. The Parse helper joins a Samples MSH with
 * PID, ORC, OBR and OBX segments and runs them through PipeParser and ParseUtils.getPatient. Rules
 * about the record start from Samples.Patient or the 2.3.1 sample and call BuildHHLPSSPatient.
 * Theories run one rule over several inputs, with the expected codes and error strings written out
 * in full.
 */
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator.DTOValidators;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.UserManagement;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;
using NHapi.Base.Parser;
using Xunit;

namespace ElrParsing.Tests
{
    /// <summary>
    /// Rules of the message parsers and of the patient record.
    /// </summary>
    public class PatientRuleTests
    {
        /// <summary>
        /// Defaults give a minimal ORC, OBR and PID, so each test overrides only the segment its
        /// rule reads; extra segments such as SPM can follow OBX in the obx argument after a
        /// carriage return.
        /// </summary>
        private static ELRPatient Parse(string version, string obx, string orc = "ORC|RE", string obr = "OBR|1", string pid = "PID|1|P1|||Doe^Jo||20200101|F")
        {
            // Segments are joined with carriage returns, the segment separator of HL7 pipe
            // encoding.
            string text = string.Join("\r", Samples.Msh(version), pid, orc, obr, obx);
            return ParseUtils.getPatient(new PipeParser().Parse(text), version);
        }

        [Theory]
        [InlineData("2.3.1")]
        [InlineData("2.5.1")]
        public void NumberSentAsTheComparatorBecomesTheResult(string version)
        {
            // "5" sits where an SN value's comparator goes; both versions move it to the result,
            // and the comparator is left as "^".
            LabTestDTO test = Parse(version, "OBX|1|SN|||5").myBloodLeadTests[0];

            Assert.Equal(("5", "^"), (test.TestResultString, test.ResultComparator));
        }

        [Fact]
        public void ProviderComesFromOrcWhenObrHasNone()
        {
            // ORC supplies the provider's id and names, while OBR holds only a phone made of area
            // code 217 and number 5550100, joined into one string.
            ELRPatient p = Parse("2.3.1", "OBX|1|ST|||text", "ORC|RE|||||||||||99^Orc^Olga", "OBR|1||||||||||||||||^WPN^PH^^^217^5550100");

            Assert.Equal(("Orc", "Olga", "99", "2175550100"), (p.Provider.LastName, p.Provider.FirstName, p.Provider.ProviderCode, p.Provider.PhoneNumber));
        }

        [Theory]
        [InlineData("OBX|1|NM|||4.2", null, true)]
        [InlineData("OBX|1|NM|||4.2|||H", "H", false)]
        [InlineData("OBX|1|CWE|||260373001^Detected^SCT|||A", "A", false)]
        public void ResultCodeComesFromTheAbnormalFlagAndIsRequired(string obx, string code, bool missing)
        {
            // In 2.5.1 the result code comes from the OBX abnormal-flag field, and its absence
            // adds a missing-required error to the test.
            LabTestDTO test = Parse("2.5.1", obx).myBloodLeadTests[0];

            Assert.Equal(code, test.TestResultsCode);
            Assert.Equal(missing, test.parserErrors.Contains("Field: *Test Result: Missing Required Data Element"));
        }

        [Fact]
        public void ObrSpecimenSourceIsPreferredToSpm()
        {
            // OBR names BLDV as the specimen source, and that wins over SPM's capillary entry.
            LabTestDTO test = Parse("2.5.1", "OBX|1|NM|||4.2\rSPM|1|||^Capillary", obr: "OBR|1||||||||||||||BLDV").myBloodLeadTests[0];

            Assert.Equal("BLDV", test.TestMethod);
        }

        [Fact]
        public void MalformedObservationDateIsRecordedOnTheTest()
        {
            // A dashed date in OBR cannot be read, so the test gets a missing observation time
            // error instead of the parse failing.
            LabTestDTO test = Parse("2.3.1", "OBX|1|NM|||4.2", obr: "OBR|1||||||2024-07-10").myBloodLeadTests[0];

            Assert.Contains("Field: *Observation Time: Missing Required Data Element", test.parserErrors);
        }

        [Fact]
        public void Pid3RecordNumberAndSsnStayWithoutPid4AndPid19()
        {
            // PID-3 repeats with type codes MR and SS; with PID-4 and PID-19 empty, both values
            // come from those repetitions.
            ELRPatient p = Parse("2.3.1", "OBX|1|NM|||4.2", pid: "PID|1|P1|MR1^^^^MR~123-45-6789^^^^SS||Doe^Jo||20200101|F");

            Assert.Equal(("MR1", "123-45-6789"), (p.MedicalRecordNumber, p.SocialSecurityNumber));
        }

        [Theory]
        [InlineData(2020, new int[0], "Invalid Dates", "Missing OBX segment")]
        [InlineData(2020, new[] { 2019 }, "Invalid Dates", "Date of Drawn must be greater than Date of Birth")]
        [InlineData(0, new[] { 2021 }, "Invalid Dates", "Date of Drawn must be greater than Date of Birth")]
        [InlineData(2020, new[] { 2021 }, "", null)]
        public void RecordIsRejectedForMissingOrInvalidDates(int birthYear, int[] drawnYears, string reason, string error)
        {
            // birthYear 0 selects DateTime.MinValue as an unset birth date, and each drawn year
            // becomes one NM test.
            ELRPatient p = Samples.Patient(birthYear == 0 ? DateTime.MinValue : new DateTime(birthYear, 1, 1), drawnYears.Select(y => new DateTime(y, 6, 1)).ToArray());

            // Having no test, a draw before birth, or an unset birth date all reject with "Invalid
            // Dates"; only a draw after birth leaves both strings empty.
            Assert.Equal(reason, p.BuildHHLPSSPatient().PatientRejectReason);
            Assert.Equal(error ?? "", p.ParserErrorString);
        }

        [Theory]
        [InlineData("H", null, 2958)]
        [InlineData("N", "Not Hispanic or Latino", 2959)]
        [InlineData(null, "Hispanic", 2958)]
        [InlineData("X", "Other", 2961)]
        [InlineData(null, null, 2961)]
        public void EthnicityFallsBackToNonHispanicThenNotReported(string code, string display, int expected)
        {
            // Ethnicity is matched by code, then by display text, and is 2961 when neither
            // matches.
            Assert.Equal(expected, new ELRPatientEthnicGroupDTO(code, display).HHLPSSVocabValue());
        }

        [Theory]
        [InlineData("2054-5", null, 3911)]
        [InlineData(null, "White", 3913)]
        [InlineData("9", "Martian", 3915)]
        public void RaceFallsBackToDisplayThenUnknown(string code, string display, int expected)
        {
            // Race is matched by code, then by display text, and is 3915 when neither is known.
            Assert.Equal(expected, new ELRPatientRaceDTO { CodeValue = code, DisplayValue = display }.HHLPSSVocabValue());
        }

        [Fact]
        public void RecordWithoutRaceOrEthnicGroupGetsUnknownAndNotReported()
        {
            // Without race or ethnic group segments, the record still gets one race and an
            // ethnicity, both described "Not Coded".
            var record = Parse("2.3.1", "OBX|1|ST|||text").BuildHHLPSSPatient();

            Assert.Equal((3915, "Not Coded"), (record.Patient.Race[0].Id, record.Patient.Race[0].Description));
            Assert.Equal((2961, "Not Coded"), (record.Patient.Ethnicity.Id, record.Patient.Ethnicity.Description));
        }

        [Theory]
        [InlineData("(999) 555-0142")]
        [InlineData("555-0142")]
        public void LongPhoneNumberLosesItsOwnAreaCodeForTheSeparateOne(string number)
        {
            ELRPatient p = Samples.Patient(new DateTime(2020, 1, 1), new DateTime(2021, 1, 1));
            p.myAreaCode = "217";
            p.myPhoneNumber = number;

            // A separately set area code replaces any area code inside the number, so both inputs
            // end as "217-555-0142".
            Assert.Equal("217-555-0142", p.BuildHHLPSSPatient().Patient.TelephoneText);
        }

        [Theory]
        [InlineData("123-45-6789", "123-45-6789")]
        [InlineData("12345", null)]
        public void OnlyAValidSsnIsKept(string ssn, string kept)
        {
            ELRPatient p = Samples.Patient(new DateTime(2020, 1, 1), new DateTime(2021, 1, 1));
            p.SocialSecurityNumber = ssn;

            // An SSN of the wrong shape is dropped to null rather than copied.
            Assert.Equal(kept, p.BuildHHLPSSPatient().Patient.SSN);
        }

        [Fact]
        public void RequirementCheckStopsAtTheFirstFailure()
        {
            var p = new ELRPatient();

            // A blank patient fails on last name first, and requiredElements stays false
            // afterwards.
            Assert.False(p.CheckFieldRequirements());
            Assert.Equal("Field: Last Name: Missing", p.ParserErrorString);
            Assert.False(p.requiredElements);
        }

        [Fact]
        public void LabTestRequirementCheckStopsAtTheFirstFailure()
        {
            var test = new LabTestDTO();

            Assert.False(test.CheckFieldRequirements());
            // Only one error is recorded, for collection date, even though the empty test lacks
            // every field.
            Assert.Equal("Field: Collection Date: Date value is null or uninitialized.", Assert.Single(test.parserErrors));
        }

        [Theory]
        [InlineData("05D0000001", "Other", false, true, false)]
        [InlineData("Acme Lab", "05D0000001", true, true, true)]
        [InlineData("Acme Lab", "05D0000001", false, false, false)]
        public void LabMatchesExactlyOrWithSwappedFields(string knownId, string knownName, bool allowSwapped, bool matches, bool swapped)
        {
            ELRPatient p = Samples.Patient231();
            p.BuildHHLPSSPatient();
            var lab = new LabDTO { CLIANo = knownId, LabName = knownName };

            // The sample lab's CLIA id alone matches despite a different name; a lab whose name
            // and id are in each other's fields matches only when allowSwapped is true, and that
            // match reports fieldsSwapped.
            LabDTO match = ELRPatient.FindMatchingLab(p, new[] { lab }, allowSwapped, out bool fieldsSwapped);

            Assert.Equal(matches ? lab : null, match);
            Assert.Equal(swapped, fieldsSwapped);
        }

        [Theory]
        [InlineData("Zinc protoporphyrin [Mass/volume] in Blood", 3938)]
        [InlineData("Lead [Mass/volume] in Blood", 2269)]
        [InlineData("EPP", 2270)]
        [InlineData("Hematocrit", 2273)]
        [InlineData("Ferritin", 2272)]
        [InlineData("Something else", 2269)]
        public void ObservationNameGivesTheBloodSampleType(string name, int expected)
        {
            // Zinc protoporphyrin, EPP, hematocrit and ferritin names get their own ids, while
            // lead and unknown names both give 2269.
            Assert.Equal(expected, ELRPatient.HHLPSSBloodSampleType(name));
        }
    }
}
