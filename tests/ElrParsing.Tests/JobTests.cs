/*
 * Exercises each public job of the ELR parsing library once, end to end against the sample files
 * that Samples loads. Most tests start from one of two sources. The first is the 2.5.1 batch file
 * read through HL7File. The second is the 2.3.1 single message, parsed by PipeParser and turned
 * into an ELRPatient by ParseUtils.getPatient. Later jobs build on earlier ones:
 * BuildHHLPSSPatient runs on a parsed patient, and lab matching runs after that build. The only
 * shared state touched is Console.Out, which the printing test redirects and then restores.
 */
using AutoMapper;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator.DTOValidators;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities;
using DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.UserManagement;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;
using DALRIVIK.Lead.HHLPSS.Service.Logic.BusinessObjects.ELRProcessing;
using DALRIVIK.Lead.HHLPSS.SharedEnums;
using NHapi.Base.Parser;
using Xunit;

namespace ElrParsing.Tests
{
    /// <summary>
    /// One test for each job the library offers, in the order of shared/jobs.md.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void Job01_ReadsABatchFile()
        {
            // HL7File reads and splits the whole batch text in its constructor, so every property
            // asserted below is already filled.
            HL7File file = Samples.File251();

            // ProcessingErrorString is passed as the failure message, so a failed read reports why
            // instead of just "false".
            Assert.False(file.HasErrors, file.ProcessingErrorString);
            Assert.Equal(("LabSys", "Acme Lab", "ELR Receiver", "State Health Dept"), (file.SendingApplication, file.SendingFacility, file.ReceivingApplication, file.ReceivingFacilty));
            Assert.Equal(new DateTime(2024, 10, 2, 8, 30, 0), file.CreationTime);
            // HasBatches returns a BatchStatus value rather than a flag, so the expected state is
            // named explicitly.
            Assert.Equal(HL7File.BatchStatus.Finished, file.HasBatches);
            Assert.Equal(2, file.NumberOfMessages);
            // fileMessages is zero-based, so index 1 is the second of the two messages;
            // Assert.Single also fails if that patient carries more than one test.
            LabTestDTO test = Assert.Single(file.fileMessages[1].MessagePatient.myBloodLeadTests);
            // A below-limit result keeps its comparator apart from the number, so "<" and "3.3"
            // arrive in two separate fields.
            Assert.Equal(("<", "3.3", "ug/dL", "BLDC"), (test.ResultComparator, test.TestResultString, test.TestUnits, test.TestMethod));
        }

        [Fact]
        public void Job02_ParsesOneMessage()
        {
            // The second argument is a callback, which this test discards with an empty lambda.
            var message = new HL7Message(Samples.Text(Samples.Message231), _ => { });

            // The version is read from the message's own header rather than passed in by the
            // caller.
            Assert.Equal(HL7MessageVersion.VERSION_231, message.MessageVersion);
            Assert.False(message.MessageParseError, message.ProcessingErrorString);
            Assert.Equal("Okafor", message.MessagePatient.myLastname);
            // An accepted patient carries an empty reject reason, not null.
            Assert.Equal("", message.ParsedPatient.PatientRejectReason);
            // GetPID and GetSegment return raw segment text, so only the leading fields are
            // compared as prefixes.
            Assert.StartsWith("PID|1|PAT2001|", message.GetPID());
            Assert.StartsWith("OBR|1||LAB7001|", message.GetSegment("OBR"));
        }

        [Fact]
        public void Job03_MapsA231MessageToAPatient()
        {
            ELRPatient p = Samples.Patient231();

            // Tuples compare member by member, so one assert checks several fields and shows all
            // of them on failure.
            Assert.Equal(("Okafor", "James", "T", new DateTime(2020, 6, 7), "Male"), (p.myLastname, p.myFirstname, p.myMiddlename, p.myBdate, p.myGender));
            Assert.Equal(("PAT2001", "MA1234567"), (p.myID, p.MedicaidNumber));
            Assert.Equal(("88 Oak Avenue", "Peoria", "IL", "61602", "17143"), (p.myAddresses[0].myAddressText, p.myAddresses[0].myCityName, p.myAddresses[0].myState, p.myAddresses[0].myZipcode, p.myAddresses[0].myCounty));
            Assert.Equal(("309", "5550178"), (p.myAreaCode, p.myPhoneNumber));
            Assert.Equal("2106-3", p.RaceList[0].CodeValue);
            Assert.Equal("N", p.EthnicGroupList[0].CodeValue);
            LabTestDTO test = Assert.Single(p.myBloodLeadTests);
            // TieredDate carries the draw time with hours and minutes, not just the day.
            Assert.Equal(("=", "7.1", "ug/dL", "BLDC", new DateTime(2024, 7, 10, 14, 30, 0)), (test.ResultComparator, test.TestResultString, test.TestUnits, test.TestMethod, test.TieredDate));
            Assert.Equal(("Acme Lab", "05D0000001", "Acme Lab"), (test.ReferringLabName, test.ReferringLabID, test.AnalyzingLabName));
            Assert.Equal(("Patel", "1122334455"), (p.Provider.LastName, p.Provider.ProviderCode));
            Assert.Equal(("Okafor", "Grace", "Mother"), (p.PatientGuardian.LastName, p.PatientGuardian.FirstName, p.PatientGuardian.RelationshipType));
            Assert.Equal("Peoria Family Clinic", p.PatientMedicalOrganization.OrganizationName);
            // The expected note ends in a space, and the test pins that exact text.
            Assert.Equal("Retest in three months ", p.PatientNote);
        }

        [Fact]
        public void Job04_MapsA251MessageToAPatient()
        {
            string text = Samples.File251().fileMessages[0].MessageText;
            // The 2.5.1 mapping is reached by reparsing the first message's raw text and passing
            // the version string that selects the mapping.
            ELRPatient p = ParseUtils.getPatient(new PipeParser().Parse(text), "2.5.1");

            Assert.Equal(("Rivera", "Sofia", new DateTime(2021, 3, 15), "Female", "PAT1001"), (p.myLastname, p.myFirstname, p.myBdate, p.myGender, p.myID));
            Assert.Equal(("12 Elm Street", "Apt 2", "Springfield"), (p.myAddresses[0].myAddressText, p.myAddresses[0].myAddressLine2, p.myAddresses[0].myCityName));
            Assert.Equal("Hispanic or Latino", p.EthnicGroupList[0].DisplayValue);
            LabTestDTO test = Assert.Single(p.myBloodLeadTests);
            // Unlike the 2.3.1 sample, this result also carries a result type code and the flag
            // code "H" alongside the value.
            Assert.Equal(("NM", "4.2", "H", "ug/dL", "BLDV"), (test.ResultTypeCode, test.TestResultString, test.TestResultsCode, test.TestUnits, test.TestMethod));
            // Collection, received and analysis dates come from separate fields and are checked as
            // three distinct values.
            Assert.Equal((new DateTime(2024, 9, 28), new DateTime(2024, 9, 29), new DateTime(2024, 10, 1)), (test.TieredDate, test.ReceivedDate, test.AnalysisDate));
            Assert.Equal(("Chen", "1234567890", "2175550100"), (p.Provider.LastName, p.Provider.ProviderCode, p.Provider.PhoneNumber));
            Assert.Equal(("Rivera", "Maria"), (p.PatientGuardian.LastName, p.PatientGuardian.FirstName));
            Assert.Equal("Springfield Pediatrics", p.PatientMedicalOrganization.OrganizationName);
            Assert.Equal("Venous sample ", p.PatientNote);
        }

        [Fact]
        public void Job05_PrintsAParsedMessage()
        {
            // parseMessage writes its report to the console instead of returning it, so the test
            // captures Console.Out to read it.
            var message = new PipeParser().Parse(Samples.Text(Samples.Message231));
            TextWriter console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                ParseUtils.parseMessage(message, "2.3.1");
            }
            finally
            {
                // Restoring inside finally stops a failing parse from leaving the redirect in
                // place for later tests in the same process.
                Console.SetOut(console);
            }

            Assert.Contains("Name: Okafor, James T", printed.ToString());
            Assert.Contains("Address: 88 Oak Avenue", printed.ToString());
            // The result line joins comparator and value, so an equal comparator followed by 7.1
            // prints as "=7.1".
            Assert.Contains("Units: ug/dL, - Result: =7.1", printed.ToString());
        }

        [Fact]
        public void Job06_BuildsTheSurveillanceRecord()
        {
            // BuildHHLPSSPatient turns the parsed patient into the vocabulary-coded record; the
            // integer ids below are vocabulary ids.
            var record = Samples.Patient231().BuildHHLPSSPatient();

            Assert.Equal((2485, 2959, 3913), (record.Patient.Sex.Id, record.Patient.Ethnicity.Id, record.Patient.Race[0].Id));
            // Area code "309" and number "5550178" are joined as area code, three digits and four
            // digits, with dashes between them.
            Assert.Equal("309-555-0178", record.Patient.TelephoneText);
            Assert.Equal(17143, record.AddressList[0].County.Id);
            var test = record.BloodTestList[0];
            // The result string "7.1" becomes the decimal 7.1m in the record.
            Assert.Equal((7.1m, 3710, 2267, 2269, 2), (test.Result, test.Detection.Id, test.SampleType.Id, test.BloodSampleType.Id, test.LabMethod.Id));
            Assert.Equal(("1122334455", "Peoria Family Clinic"), (record.Provider.NPI, record.Institution.OrgName));
            // The record stores the guardian relationship as the enum's integer value.
            Assert.Equal((int)PersonRelationshipType.Mother, record.GuardianList[0].Relationship);
            Assert.Equal("", record.PatientRejectReason);
        }

        [Fact]
        public void Job07_ChecksAPatientsRequiredFieldsFromConfiguredCodes()
        {
            ELRPatient p = Samples.Patient231();
            // getCodeList turns configured integer codes into the requirement list; codes 1
            // through 9 are expected to include Guardian.
            p.requirementList = ParseUtils.getCodeList(new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9 });

            Assert.True(ParseUtils.isRequired(RequiredFields.Guardian, p.requirementList.ToList()));
            // The check compares the patient against requirementList and records its first unmet
            // requirement in ParserErrorString.
            Assert.True(p.CheckFieldRequirements());
            // Emptying only the address array is enough to make an otherwise complete patient
            // fail.
            p.myAddresses = new ELRAddressDTO[0];
            Assert.False(p.CheckFieldRequirements());
            Assert.Equal("Field: Patient Address: No Patient Address", p.ParserErrorString);
        }

        [Fact]
        public void Job08_ChecksADtosRequiredFields()
        {
            // Each DTO checks itself; the address has text and state but no city or zip, and its
            // check fails.
            var address = new ELRAddressDTO { myAddressText = "1 Main St", myState = "IL" };
            var guardian = new ELRGuardianDTO();
            var name = new ELRPersonNameDTO { PersonLastName = "Doe", PersonFirstName = "" };
            var test = new LabTestDTO { TieredDate = new DateTime(2024, 1, 1), TestMethod = "BLDV" };

            Assert.False(address.CheckFieldRequirements());
            Assert.False(guardian.CheckFieldRequirements());
            // The guardian has no name object at all, so the error is the null-object message
            // rather than the empty-string one.
            Assert.Equal("Field: Guardian Name: Null object error.", Assert.Single(guardian.parserErrors));
            Assert.False(name.CheckFieldRequirements());
            // An empty first name yields the string error even though the last name is set.
            Assert.Equal("Field: First Name: String value is null, empty, or uninitialized.", Assert.Single(name.ParserErrors));
            Assert.False(test.CheckFieldRequirements());
            // The test has a date and a method but no result, so its single failure is Specimen
            // Result.
            Assert.Equal("Field: Specimen Result: Null object error.", Assert.Single(test.parserErrors));
        }

        [Fact]
        public void Job09_ValidatesFieldValues()
        {
            // Each validator receives its rule at construction and then checks one incoming value
            // with isValid.
            Assert.True(new RequiredDataValidator(ValidationDataType.DataDate).isValid(new DateTime(2024, 1, 1)));
            Assert.True(new RegExValidator(@"^\d{5}$").isValid("62701"));
            // CompareValidator reads as fixed value, operator, incoming value, so "fixed LessThan
            // a later incoming date" holds.
            Assert.True(new CompareValidator(new DateTime(2024, 1, 1), ValidationDataType.DataDate, CompareValidator.CompareOperator.LessThan).isValid(new DateTime(2024, 6, 1)));
        }

        [Fact]
        public void Job10_MatchesTheAnalysingLab()
        {
            ELRPatient p = Samples.Patient231();
            // BuildHHLPSSPatient is called here for its effect on p; its returned record is not
            // used.
            p.BuildHHLPSSPatient();
            // The name is padded and lower-cased while the CLIA number differs, so this match is
            // by name, ignoring case and surrounding spaces.
            var acme = new LabDTO { LabName = " acme lab ", CLIANo = "99D9999999" };

            LabDTO match = ELRPatient.FindMatchingLab(p, new[] { new LabDTO { LabName = "Other", CLIANo = "11D1111111" }, acme }, false, out bool swapped);

            Assert.Same(acme, match);
            // No swap is reported because the name matched the name field.
            Assert.False(swapped);
        }

        [Fact]
        public void Job11_MapsCodesAndTextsToVocabulary()
        {
            // Lookups tolerate a leading space and different case, as " Foster Mother" and "bldv"
            // show.
            Assert.Equal(PersonRelationshipType.FosterMother, ELRPatient.getGuardianRelationship(" Foster Mother"));
            Assert.Equal(3938, ELRPatient.HHLPSSBloodSampleType("ZPP"));
            Assert.Equal(3, ELRPatient.HHLPSSLabMethod("LeadCare II"));
            Assert.Equal(2943, ELRPatient.HHLPSSResultDetection("<"));
            Assert.Equal(2268, ELRPatient.HHLPSSSpecimenSource("bldv"));
            Assert.Equal(2958, new ELRPatientEthnicGroupDTO("H", null).HHLPSSVocabValue());
            // GetVocabularyEnumText finds an enum's text from its id given as a string.
            Assert.Equal("Not Spanish Origin", ParseUtils.GetVocabularyEnumText(typeof(PersonEthnicGroupEnum), "2959"));
            // GetAsDate reads a twelve-digit year, month, day, hour and minute stamp into a
            // DateTime.
            Assert.Equal(new DateTime(2024, 1, 2, 15, 30, 0), ParseUtils.GetAsDate("202401021530"));
        }

        [Fact]
        public void Job12_ReadsSegmentsAndBatchDetails()
        {
            // The separator is passed in; in "PID|1|A^B||", field 2 is "A^B" and component 1 is
            // "B", so components count from zero.
            var segment = new HL7Segment("PID|1|A^B||", '|');
            // The sending facility "FAC^ID" is split into the facility and its identifier.
            var header = new HL7HeaderSegment("BHS|^~\\&|APP|FAC^ID|REC|RFAC|20240101||||B1", '|');
            var trailer = new HL7TerminatorSegment("BTS|2|batch ok", '|');
            var batch = new HL7Batch();
            // SetBatchDetails copies the header's fields onto the batch, including "B1" as the
            // control id.
            batch.SetBatchDetails(header);

            Assert.Equal("PID|1|A^B||", segment.SegString);
            Assert.Equal("B", segment.getField(2).GetComponentString(1));
            // An index past the segment's last field returns null instead of throwing.
            Assert.Null(segment.getField(9));
            Assert.Equal(("FAC", "ID"), (header.SendingFacility, header.SendingFacilityIdentifier));
            // A trailer gives its child count and comment as strings.
            Assert.Equal(("2", "batch ok"), (trailer.ChildObjectCount, trailer.Comment));
            // A file trailer with only a count is read the same way as the batch trailer.
            Assert.Equal("1", new HL7TerminatorSegment("FTS|1", '|').ChildObjectCount);
            Assert.Equal(("B1", "APP", "FAC", "REC", "RFAC"), (batch.BatchNameControlID, batch.SendingApplication, batch.SendingFacility, batch.ReceivingApplication, batch.ReceivingFacility));
            // Taking details from a well-formed header leaves the batch's error list empty.
            Assert.Empty(batch.Errors);
        }

        [Fact]
        public void Job13_MapsAMessageToItsDtoAndBack()
        {
            // AssertConfigurationIsValid fails if any destination member in the registered maps is
            // left unmapped, so gaps in RegisterMappings surface here.
            var config = new MapperConfiguration(cfg => HL7Message.RegisterMappings(cfg));
            config.AssertConfigurationIsValid();
            IMapper mapper = config.CreateMapper();
            var message = new HL7Message(Samples.Text(Samples.Message231), _ => { });

            HL7MessageDTO dto = mapper.Map<HL7MessageDTO>(message);
            // Mapping the DTO back gives a new HL7Message built from the DTO's fields.
            HL7Message back = mapper.Map<HL7Message>(dto);

            Assert.Equal((message.MessageText, HL7MessageVersion.VERSION_231, "Okafor", "7.1"), (dto.MessageText, dto.MessageVersion, dto.MessagePatient.myLastname, dto.MessagePatient.myBloodLeadTests[0].TestResultString));
            Assert.Equal((message.MessageText, HL7MessageVersion.VERSION_231, "Okafor"), (back.MessageText, back.MessageVersion, back.MessagePatient.myLastname));
            // Assert.Same shows the parsed patient object survives the round trip as the same
            // instance, not a rebuilt one.
            Assert.Same(message.ParsedPatient, back.ParsedPatient);
        }

        [Fact]
        public void Job14_LoadsAPatientRowAndListsAddresses()
        {
            // The row constructor reads values by position: 0 id, 1 provider id, 4 birth date, 5
            // first name, 6 last name, 7 middle name.
            var row = new object[] { "P1", "DR1", null, null, new DateTime(2020, 1, 2), "Jo", "Doe", DBNull.Value };
            var loaded = new ELRPatient(row);
            // New starts a patient whose default requirements are last name, first name and birth
            // date.
            ELRPatient model = ELRPatient.New();
            model.myAddresses = new[] { new ELRAddressDTO { myAddressText = "1 Main St", myCityName = "Peoria", myState = "IL", myZipcode = "61602" } };

            // The DBNull middle name at position 7 comes back as an empty string.
            Assert.Equal(("P1", "DR1", "Jo", "Doe", "", new DateTime(2020, 1, 2)), (loaded.myID, loaded.provID, loaded.myFirstname, loaded.myLastname, loaded.myMiddlename, loaded.myBdate));
            Assert.Equal(new[] { RequiredFields.LastName, RequiredFields.FirstName, RequiredFields.BirthDate }, model.requirementList);
            var address = Assert.Single(model.getAddressList());
            // getAddressList converts each DTO into an address record; a city given only by name
            // gets id -1.
            Assert.Equal(("1 Main St", "Peoria", -1, "IL", "61602"), (address.AddressLine1, address.City.Description, address.City.Id, address.State.Description, address.Zip));
        }
    }
}
