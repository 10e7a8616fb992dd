/*
 * Holds one HL7 message: the raw text, its lines split into '|'-delimited segments, the version
 * read from the MSH header, and the patient and related records extracted by NHapi. The text
 * constructor walks each line and records the version from the MSH segment. It then hands the
 * whole text to NHapi's pipe parser and finally converts any parsed patient. A failure anywhere on
 * that path is logged and rethrown with the line count and a progress code. NHapiParse does not
 * rethrow its own failures; it collects them in _errorStrings and sets MessageParseError, and
 * callers read them back through ProcessingErrorString.
 */
namespace DALRIVIK.Lead.HHLPSS.Service.Logic.BusinessObjects.ELRProcessing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;

    using AutoMapper;

    using HL7DTO = DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR.HL7MessageDTO;

    using DALRIVIK.Lead.HHLPSS.Entity.Common;
    using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
    using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ClinicalCase;
    using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;
    using DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects;
    using DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities;
    using System.Collections;

    /// <summary>
    /// Mapper Configuration for HL7 message types
    /// </summary>
    [DefinesMappings("RegisterMappings")]
    public class HL7Message
    {
        /// <summary>
        /// Mapping configuration 
        /// </summary>
        /// <param name="cfg"><see cref="IMapperConfigurationExpression"/></param>
        public static void RegisterMappings(IMapperConfigurationExpression cfg)
        {
            // ReverseMap adds the DTO-to-message direction, so this one registration covers both
            // ways; the patient map below does the same.
            cfg.CreateMap<HL7Message, HL7MessageDTO>()
                     .ReverseMap();
            cfg.CreateMap<ELRPatient, ELRPatientDTO>().ReverseMap();

        }

        /// <summary>
        /// Shared error list behind ProcessingErrorString and the MessageVersion setter; readonly
        /// still lets constructors reassign it, and each constructor does so before the version is
        /// set.
        /// </summary>
        public readonly IList<string> _errorStrings = new List<string>();

        /// <summary>
        /// Starts an empty message at version 2.5.1; assigning the version goes through the setter,
        /// which adds no error because the value is not VERSION_UNSUPPORTED.
        /// </summary>
        public HL7Message()
        {
            _errorStrings = new List<string>();
            MessageVersion = HL7MessageVersion.VERSION_251;
            MessageText = "";
            FileBased = true;
            messageSegments = new List<HL7Segment>();
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="messageString">message in string format</param>

        public HL7Message(string messageString, Action<string> logger)
        {
            // position counts lines read, and positionStatus marks the last stage finished (-1
            // none, 1 segments split, 2 NHapi run, 4 patient built); both end up in the wrapped
            // exception message.
            int position = -1;
            int positionStatus = -1; //similar to a "switch" statement used to figure out where the program failed in the try block.
            try
            {

                FileBased = true;
                _errorStrings = new List<string>();
                MessageText = messageString;
                messageSegments = new List<HL7Segment>();

                // StringReader.ReadLine ends a line at CR, LF or CRLF, so segments separated by
                // carriage returns split the same way as newline-separated ones.
                using (var reader = new StringReader(messageString))
                {
                    position = 0;
                    string line;
                    while ((line = reader.ReadLine()) is not null)
                    {
                        position++;
                        // Every line, including a blank one, becomes a segment split on '|' after
                        // trimming.
                        HL7Segment msgSegment = new HL7Segment(line.Trim(), '|');
                        if (msgSegment.HL7SegmentType == "MSH")
                        {
                            // At least 12 fields are needed to read index 11; a shorter MSH
                            // throws, which aborts the whole constructor through the catch below.
                            if (msgSegment.fieldsArr.Length > 11)
                            {
                                HL7Field msgVersion = msgSegment.getField(11);
                                // The raw component is kept in MessageVersionRaw even when
                                // ParseVersionString yields VERSION_UNSUPPORTED; in that case the
                                // setter flags ParserError and records an error, but parsing
                                // continues.
                                if (msgVersion.TryGetComponentString(0, out string? componentString))
                                {
                                    MessageVersionRaw = componentString;
                                    MessageVersion = EnumFormatters.ParseVersionString(componentString);
                                }
                                else
                                {
                                    MessageVersionRaw = componentString;
                                    throw new ArgumentException("Unable to determine version, MSH segment field 11 had no components");
                                }
                            }
                            else
                            {
                                throw new Exception("HL7 Message Constructor - Unable to determine Message Version");
                            }
                        }


                        // Segments keep their order in the text, with the MSH line included.
                        messageSegments.Add(msgSegment);
                    }
                }
                positionStatus = 1;

                // NHapi parses MessageText on its own rather than the segments built above, and it
                // swallows its own failures, so reaching status 2 does not mean the parse
                // succeeded.
                NHapiParse(logger);
                positionStatus = 2;
                // MessagePatient stays null when NHapi or the patient extraction failed, and
                // ParsedPatient is then left unset rather than causing an error.
                if (MessagePatient is not null)
                {
                    ParsedPatient = MessagePatient.BuildHHLPSSPatient();
                    positionStatus = 4;
                }
            }

            catch (Exception ex)
            {
                logger($"Failed in HL7Message CTOR at line {position} and status {positionStatus} due to the following exception {Environment.NewLine}{ex}");
                // The original exception is kept as the inner exception, so its type and stack
                // survive the wrap.
                throw new Exception($"Failed in HL7Message CTOR at line {position} and status {positionStatus}", ex); // the caller can catch other exceptions, but this could help diagnose where the program fails.
            }

        }



        /// <summary>
        /// NHAPI 
        /// </summary>
        private void NHapiParse(Action<string> logger)
        {
            //  Creates a PipeParser that can be user to parse a message
            NHapi.Base.Parser.PipeParser parser = new NHapi.Base.Parser.PipeParser();
            //  Now we parse the hl7 string into a Message object
            NHapi.Base.Model.IMessage nmsg;
            string msgParseError = null;
            try
            {
                // A failure here skips all the extractions below and lands in the outer catch,
                // leaving MessagePatient null.
                nmsg = parser.Parse(this.MessageText);
                try
                {
                    // Each extraction has its own try, so a failure in one still lets the later
                    // ones run and each adds its own entry to _errorStrings.
                    MessagePatient = ParseUtils.getPatient(nmsg, nmsg.Version);
                }
                catch (Exception ex)
                {
                    msgParseError = "Error trying to parse PID segment. NHAPI Error Parsing Message: " + ex.Message;
                    _errorStrings.Add(msgParseError);
                    MessageParseError = true;

                }
                try
                {
                    // If the patient parse failed, MessagePatient is null here and so are these.
                    _orderProvider = MessagePatient?.Provider;
                }
                catch (Exception ex)
                {
                    msgParseError = msgParseError + " Error trying to parse ORC segment (Provider). NHAPI Error Parsing Message: " + ex.Message;
                    _errorStrings.Add("Error trying to parse ORC segment (Provider). NHAPI Error Parsing Message: " + ex.Message);
                    MessageParseError = true;

                }
                try
                {
                    _orderingFacility = MessagePatient?.PatientMedicalOrganization;
                }
                catch (Exception ex)
                {
                    msgParseError = msgParseError + " Error trying to parse ORC segment (Medical Organization). NHAPI Error Parsing Message: " + ex.Message;
                    _errorStrings.Add("Error trying to parse ORC segment (Medical Organization). NHAPI Error Parsing Message: " + ex.Message);
                    MessageParseError = true;
                }
                try
                {
                    _prodLab = MessagePatient?.AnalysisLaboratory;
                }
                catch (Exception ex)
                {
                    msgParseError = msgParseError + " Error trying to parse OBX segment (Laboratory). NHAPI Error Parsing Message: " + ex.Message;
                    _errorStrings.Add("Error trying to parse OBX segment (Laboratory). NHAPI Error Parsing Message: " + ex.Message);
                    MessageParseError = true;

                }
            }
            catch (Exception ex)
            {
                // Only a whole-message failure is also passed to the logger; the per-segment
                // catches above only record the error and set the flag.
                _errorStrings.Add("Error trying to parse HL7 message. NHAPI Error Parsing Message: " + ex.Message);
                MessageParseError = true;
                logger($"HL7 Message Parse Failure in NHAPI due to {ex}");
            }
        }

        /// <summary>
        /// Backing field for MessageVersion, so that the setter can react to unsupported values.
        /// </summary>
        private HL7MessageVersion _messageVersion;

        /// <summary>
        /// Item ordering Medical Organization
        /// </summary>
        /// 
        private ELRMedicalOrganizationDTO _orderingFacility;
        /// <summary>
        /// Item ordering provider.
        /// </summary>
        private ELRProviderDTO _orderProvider;
        /// <summary>
        /// Producing laboratory.
        /// </summary>
        private ELRProducerLaboratoryDTO _prodLab;

        /// <summary>
        /// Filled in line order by the text constructor; the default constructor leaves it empty.
        /// </summary>
        private IList<HL7Segment> messageSegments;

        /// <summary>
        /// Identifier
        /// </summary>
        public int MessageIdentifier { get; set; }
        /// <summary>
        /// File identifier
        /// </summary>
        public int FileIdentifier { get; set; }
        /// <summary>
        /// Message Source
        /// </summary>
        public bool FileBased { get; set; }
        /// <summary>
        /// message text
        /// </summary>
        public string MessageText { get; set; }
        /// <summary>
        /// Error
        /// </summary>
        public string ProcessingErrorString { get { return string.Join("|", _errorStrings); } set { _errorStrings.Add(value); } }

        /// <summary>
        /// Set by NHapiParse when any NHapi step fails and never reset to false here;
        /// ProcessingErrorString joins the list with '|' and its setter appends instead of
        /// replacing, so with errors A and B it reads "A|B", and assigning C makes it "A|B|C".
        /// </summary>
        public bool MessageParseError { get; set; }
        public int PatientIdentifier { get; set; }
        public int BloodTestIdentifier { get; set; }
        public int GuardianIdentifier { get; set; }
        public int ProviderIdentifier { get; set; }
        public int OrderFacilityIdentifier { get; set; }
        public int LaboratoryIdentifier { get; set; }
        public ELRPatient? MessagePatient { get; set; }
        public PatientInfoDTO? ParsedPatient { get; set; }

        /// <summary>
        /// Set only by the MessageVersion setter, for an unsupported version.
        /// </summary>
        public bool ParserError { get; set; }
        public string? MessageVersionRaw { get; set;}
        /// <summary>
        /// Once an unsupported version is assigned, assigning a supported one later does not clear
        /// ParserError or remove the recorded error.
        /// </summary>
        public HL7MessageVersion MessageVersion 
        { 
            get { return _messageVersion; } 
            set 
            { 
              _messageVersion = value; 
              if (value == HL7MessageVersion.VERSION_UNSUPPORTED)
              {
                    this.ParserError = true;
                    _errorStrings.Add("Message Parsing Error: incompatible version");
                }
            } 
        }

        public bool IsHeldRecord { set; get; } = false;

        /// <summary>
        /// Returns the SegString of the last PID line, or an empty string when none is found; the
        /// Contains check only skips the scan when "PID" appears nowhere in the text.
        /// </summary>
        public string? GetPID()
        {
            string pidstring = string.Empty;

            if (this.MessageText != string.Empty && this.MessageText.Contains("PID"))
            {
                // The split uses each character of the platform newline as a separator, so a CRLF
                // pair yields an empty entry between lines; that entry is trimmed and parsed like
                // any other line.
                string[] lines = this.MessageText.Split(Environment.NewLine.ToCharArray());

                foreach (string? line in lines)
                {
                    string msgLine = line.Trim();

                    HL7Segment msgSegment = new HL7Segment(msgLine, '|');

                    // A later PID line overwrites an earlier one, so the last match wins.
                    if (msgSegment.HL7SegmentType == "PID")
                    {
                        pidstring = msgSegment.SegString;
                    }

                }
            }
            return pidstring;

        }

        /// <summary>
        /// Same scan as GetPID for any segment type; for example, GetSegment("OBX") on a message
        /// with two OBX lines returns the second. Segment must not be null, since string.Contains
        /// throws on a null argument.
        /// </summary>
        public string? GetSegment(string Segment)
        {
            string segstring = string.Empty;

            if (this.MessageText != string.Empty && this.MessageText.Contains(Segment))
            {
                string[] lines = this.MessageText.Split(Environment.NewLine.ToCharArray());

                foreach (string? line in lines)
                {
                    string msgLine = line.Trim();

                    HL7Segment msgSegment = new HL7Segment(msgLine, '|');

                    if (msgSegment.HL7SegmentType == Segment)
                    {
                        segstring = msgSegment.SegString;
                    }

                }
            }
            return segstring;

        }


    }
}
