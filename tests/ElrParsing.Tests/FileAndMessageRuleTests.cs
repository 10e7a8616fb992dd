/*
 * Checks how HL7 text is read at each level, from a single message through batches and files down
 * to header fields and date strings. Most inputs are a message header from Samples.Msh plus one
 * short PID line. The PipeParser stub therefore decides which messages fail on type or version
 * before any business object reads a segment. The assertions pin down which failures become flags
 * and error strings, which become warnings, and the few that throw.
 */
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;
using DALRIVIK.Lead.HHLPSS.Service.Logic.BusinessObjects.ELRProcessing;
using DALRIVIK.Lead.HHLPSS.SharedEnums;
using Microsoft.Extensions.Logging.Abstractions;
using NHapi.Base;
using NHapi.Base.Parser;
using Xunit;

namespace ElrParsing.Tests
{
    /// <summary>
    /// Rules of reading files, messages, segments and dates.
    /// </summary>
    public class FileAndMessageRuleTests
    {
        /// <summary>
        /// Set ID 1, patient ID P1, name Doe^Jo (family, then given), birth date 20200101 in field
        /// 7 and sex F in field 8. The empty fields keep those field numbers in place.
        /// </summary>
        private const string Pid = "PID|1|P1|||Doe^Jo||20200101|F";

        /// <summary>
        /// Each row fails at a different stage. Row one passes PipeParser's type check but fails
        /// its version check. Row two fails the type check, which runs first. Row three parses, but
        /// its birth date 19999999 is refused when the PID is read. Only the version failure sets
        /// ParserError.
        /// </summary>
        [Theory]
        [InlineData("2.4", "ORU^R01", "20200101", true, "Message Parsing Error: incompatible version|Error trying to parse HL7 message. NHAPI Error Parsing Message: HL7 version 2.4 is not supported")]
        [InlineData("2.5.1", "ADT^A01", "20200101", false, "Error trying to parse HL7 message. NHAPI Error Parsing Message: Message type ADT^A01 is not supported")]
        [InlineData("2.3.1", "ORU^R01", "19999999", false, "Error trying to parse PID segment. NHAPI Error Parsing Message: Not a valid HL7 date and time: 19999999")]
        public void MessageRecordsWhyItWasNotParsed(string version, string type, string birthDate, bool parserError, string errorStart)
        {
            var message = new HL7Message(Samples.Msh(version, type) + "\r\nPID|1|P1|||Doe^Jo||" + birthDate, _ => { });

            Assert.Equal(parserError, message.ParserError);
            Assert.True(message.MessageParseError);
            // StartsWith rather than Equal, so the stored string may carry more text after the
            // expected part.
            Assert.StartsWith(errorStart, message.ProcessingErrorString);
            Assert.Null(message.ParsedPatient);
        }

        [Fact]
        public void MessageWithoutAVersionFieldThrows()
        {
            // An MSH with only three fields has no twelfth field holding the version. Here the
            // constructor throws instead of recording the failure as in the test above.
            var ex = Assert.Throws<Exception>(() => new HL7Message("MSH|^~\\&|APP", _ => { }));

            // The outer message gives only where the constructor failed; the reason is in the
            // inner exception.
            Assert.Equal("Failed in HL7Message CTOR at line 1 and status -1", ex.Message);
            Assert.Equal("HL7 Message Constructor - Unable to determine Message Version", ex.InnerException.Message);
        }

        /// <summary>
        /// The word MSH in each layout is replaced by a whole 2.3.1 header plus the Pid line, so
        /// every row holds one message. The rows are a BTS with no BHS, an FTS reached while a
        /// batch is open, and a second BTS. Only the first also sets an error.
        /// </summary>
        [Theory]
        [InlineData("MSH\nBTS|1", "Processing a batch termination segment (BTS), but we never processed the batch header segment (BTH). Some values may be missing", "Missing BTH segment. A BTS segment requires a matching BTH segment")]
        [InlineData("BHS|^~\\&|A|B|C|D|20240101||||B1\nMSH\nFTS|1", "Reached an FTS while before BTS. Going to assume a missing batch termination segment (BTS)", null)]
        [InlineData("BHS|^~\\&|A|B|C|D|20240101||||B1\nMSH\nBTS|1\nBTS|1", "Reached a BTS after already processed end of batch. Going to ignore", null)]
        public void FileWarnsOfBatchSegmentsOutOfOrder(string layout, string warning, string error)
        {
            var file = new HL7File("f", layout.Replace("MSH", Samples.Msh("2.3.1") + "\n" + Pid), NullLogger.Instance);

            Assert.Contains(warning, file.ProcessingWarnings);
            Assert.Equal(error ?? "", file.ProcessingErrorString);
            // Batch segments out of order never drop or duplicate the message.
            Assert.Single(file.fileMessages);
        }

        [Fact]
        public void FileWithoutABatchKeepsItsLastMessageAtFts()
        {
            // The sample is split on CRLF, and the BHS and BTS lines are removed, so its messages
            // sit in no batch and the FTS is what ends the last one.
            var lines = Samples.Text(Samples.Batch251).Split("\r\n").Where(l => !l.StartsWith("BHS") && !l.StartsWith("BTS"));
            var file = new HL7File("f", string.Join("\r\n", lines), NullLogger.Instance);

            // Both messages are counted and stored, and the second one's patient is read, so the
            // message closed by the FTS is not lost.
            Assert.Equal((2, 2), (file.fileMessages.Count, file.NumberOfMessages));
            Assert.Equal("Nguyen", file.fileMessages[1].MessagePatient.myLastname);
            Assert.Equal("FILE0001", file.FileNameControlID);
        }

        [Fact]
        public void FileWithTwoBatchesKeepsEachMessageOnce()
        {
            string batch = "BHS|^~\\&|A|B|C|D|20240101||||B1\n" + Samples.Msh("2.3.1") + "\n" + Pid + "\nBTS|1\n";
            var file = new HL7File("f", batch + batch + "FTS|2", NullLogger.Instance);

            Assert.Equal(2, file.fileMessages.Count);
            // Each batch lists only its own message; none is carried into the next batch.
            Assert.All(file.HL7BatchList, b => Assert.Single(b._hMessages));
        }

        [Fact]
        public void FileStopsAtAnUnexpectedFirstLine()
        {
            // The first line is a PID, so reading stops there. The MSH on line two is never
            // reached, nothing is stored, and the file is not marked complete.
            var file = new HL7File("f", Pid + "\n" + Samples.Msh("2.3.1"), NullLogger.Instance);

            Assert.Equal("Error unexpected line 1 string value: " + Pid, file.ProcessingErrorString);
            Assert.False(file.ProcessingComplete);
            Assert.Empty(file.fileMessages);
        }

        [Fact]
        public void HeaderRecordsAMissingFieldAsErrorOrWarningOnce()
        {
            var header = new HL7HeaderSegment("FHS|^~\\&", '|');

            // Missing fields read as empty strings. ControlID is read twice, and the Single below
            // shows its warning is still recorded only once.
            Assert.Equal(("", "", ""), (header.SendingApplication, header.ControlID, header.ControlID));
            // A missing sending application (field 2) is an error, while a missing control ID
            // (field 10) is only a warning.
            Assert.Equal("Segment Parsing Error HL7HeaderSegment - Missing Field: No Sending Application (field 2)", Assert.Single(header.SegmentErrorList));
            Assert.Equal("Segment Parsing Warning HL7HeaderSegment - Missing Field: No Control Id (field 10)", Assert.Single(header.SegmentWarningList));
        }

        /// <summary>
        /// Dates of 8, 12 or 14 digits are accepted, and absent hour, minute and second become
        /// zero. A trailing offset is dropped without shifting the time, so 20240102153045-0500
        /// still gives 15:30:45.
        /// </summary>
        [Theory]
        [InlineData("20240102", 0, 0, 0)]
        [InlineData("202401021530", 15, 30, 0)]
        [InlineData("20240102153045", 15, 30, 45)]
        [InlineData("20240102153045-0500", 15, 30, 45)]
        public void GetAsDateReadsHl7Dates(string text, int hour, int minute, int second)
        {
            Assert.Equal(new DateTime(2024, 1, 2, hour, minute, second), ParseUtils.GetAsDate(text));
        }

        [Theory]
        [InlineData("2024-01-02")]
        [InlineData("20240102153045.12")]
        [InlineData("202401")]
        [InlineData(null)]
        public void GetAsDateRejectsOtherForms(string text)
        {
            // Dashes, fractional seconds, year and month alone, and null all throw HL7Exception
            // instead of returning a default.
            var ex = Assert.Throws<HL7Exception>(() => ParseUtils.GetAsDate(text));
            Assert.StartsWith("ParseUtils.GetAsDate: Could not get message date string as dateTime", ex.Message);
        }

        [Fact]
        public void GetPatientRefusesAnotherVersion()
        {
            var message = new PipeParser().Parse(Samples.Text(Samples.Message231));

            // PipeParser builds only 2.3.1 or 2.5.1 messages, so asking getPatient for 2.4 fails
            // whatever the sample holds.
            Assert.Equal("Invalid Message Version - 2.4", Assert.Throws<HL7Exception>(() => ParseUtils.getPatient(message, "2.4")).Message);
        }

        [Theory]
        [InlineData(null, "none")]
        [InlineData("2961", "Not Reported")]
        [InlineData("1", "ERROR")]
        public void VocabularyTextOfACode(string code, string expected)
        {
            // A null code yields the given default and a known code its text. The unknown code 1
            // yields ERROR, not the default.
            Assert.Equal(expected, ParseUtils.GetVocabularyEnumText(typeof(PersonEthnicGroupEnum), code, "none"));
        }

        [Fact]
        public void CodeListBecomesRequiredFields()
        {
            // Codes map to RequiredFields members in list order, 3 to BirthDate and 15 to
            // SpecimenResult.
            Assert.Equal(new[] { RequiredFields.BirthDate, RequiredFields.SpecimenResult }, ParseUtils.getCodeList(new List<int> { 3, 15 }));
            // A null list gives an empty result, not an exception.
            Assert.Empty(ParseUtils.getCodeList(null));
        }
    }
}
