/*
 * Supplies test inputs: the two sample files copied under the test output's samples folder, plus
 * builders for minimal MSH segments and patients. File251 and Patient231 reread and reparse the
 * file on each call, so every test gets fresh objects.
 */
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
using DALRIVIK.Lead.HHLPSS.Service.Logic.BusinessObjects.ELRProcessing;
using Microsoft.Extensions.Logging.Abstractions;
using NHapi.Base.Parser;

namespace ElrParsing.Tests
{
    /// <summary>
    /// The example's sample files, and short messages built for one rule.
    /// </summary>
    internal static class Samples
    {
        internal const string Batch251 = "batch-2.5.1.hl7";
        internal const string Message231 = "message-2.3.1.hl7";

        /// <summary>
        /// Reads the whole file from the samples folder beside the test assembly each time it is
        /// called.
        /// </summary>
        internal static string Text(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "samples", name));

        /// <summary>
        /// NullLogger discards anything HL7File logs while reading.
        /// </summary>
        internal static HL7File File251() => new HL7File(Batch251, Text(Batch251), NullLogger.Instance);

        internal static ELRPatient Patient231() => ParseUtils.getPatient(new PipeParser().Parse(Text(Message231)), "2.3.1");

        /// <summary>
        /// The timestamp and control id are fixed; only the version and message type change between
        /// callers.
        /// </summary>
        internal static string Msh(string version, string type = "ORU^R01") => $"MSH|^~\\&|APP|FAC|REC|RFAC|20240101||{type}|1|P|{version}";

        /// <summary>
        /// A patient with what BuildHHLPSSPatient needs and one NM test per draw date.
        /// </summary>
        internal static ELRPatient Patient(DateTime birth, params DateTime[] drawn) => new ELRPatient
        {
            myLastname = "Doe",
            myFirstname = "Jo",
            myBdate = birth,
            myAddresses = new ELRAddressDTO[0],
            myBloodLeadTests = drawn.Select(d => new LabTestDTO { TieredDate = d, ResultTypeCode = "NM", TestResultString = "3" }).ToArray(),
            PatientGuardian = new ELRGuardianDTO(),
            PatientMedicalOrganization = new ELRMedicalOrganizationDTO()
        };
    }
}
