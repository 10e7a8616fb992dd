using System;
using System.Collections.Generic;
using System.Linq;
using DALRIVIK.Lead.HHLPSS.Entity.ELRParsing;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;
using DALRIVIK.Lead.HHLPSS.SharedEnums;
using NHapi.Base;
using NHapi.Base.Model;
using NHapi.Base.Parser;
using NHapi.Model.V231.Datatype;
using NHapi.Model.V231.Message;
using NHapi.Model.V231.Segment;
using ELRGuardianDTO = DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR.ELRGuardianDTO;
using NHapi.Model.V231.Group;

namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities
{
    /// <summary>
    /// Static helpers that turn a parsed ORU_R01 into an ELRPatient, print it, render coded values
    /// as text and map required-field codes, plus instance builders for the FHS, BHS, BTS and FTS
    /// segments.
    /// </summary>
    public class ParseUtils
    {
        private string fieldsep = "^";
        private string segSep = "|";
        /// <summary>
        /// Format is fixed to the invariant culture so the 14-digit stamp never picks up local
        /// calendar or digit settings.
        /// </summary>
        private string makeHL7Date(DateTime dtObj)
        {
            return dtObj.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Builds a 12-field FHS line; fieldsArr[0] holds the segment name, so fieldsArr[n] is
        /// FHS-n and fields 7 and 11 are written empty to keep the positions.
        /// </summary>
        private string makeFHS(string encChars, string sendApp, string sendFacID, string sendFacName, string sendFacIDType, string RecApp, string RecFac, string comment)
        {
            string strFileName = ".ORU.20060817a.hl7";
            // Fields are joined with "|" and components with "^" by the field and segment classes.
            HL7Segment myFHS = new HL7Segment(12, segSep);
            myFHS.fieldsArr[0] = new HL7Field(1, fieldsep);                 //"FHS"
            myFHS.fieldsArr[0].strCompenents[0] = "FHS";
            myFHS.fieldsArr[1] = new HL7Field(1, fieldsep);                 //Encoding Chars
            myFHS.fieldsArr[1].strCompenents[0] = encChars;
            myFHS.fieldsArr[2] = new HL7Field(1, fieldsep);                 //SendingApp
            myFHS.fieldsArr[2].strCompenents[0] = sendApp;
            myFHS.fieldsArr[3] = new HL7Field(3, fieldsep);                 //Sending Facility (ID,Name,Type)
            myFHS.fieldsArr[3].strCompenents[0] = sendFacID;
            myFHS.fieldsArr[3].strCompenents[1] = sendFacName;
            myFHS.fieldsArr[3].strCompenents[2] = sendFacIDType;
            myFHS.fieldsArr[4] = new HL7Field(1, fieldsep);                 //Receiving App
            myFHS.fieldsArr[4].strCompenents[0] = RecApp;
            myFHS.fieldsArr[5] = new HL7Field(1, fieldsep);                 //Receiving Facility
            myFHS.fieldsArr[5].strCompenents[0] = RecFac;
            myFHS.fieldsArr[6] = new HL7Field(1, fieldsep);                 //Date
            myFHS.fieldsArr[6].strCompenents[0] = makeHL7Date(System.DateTime.Now);
            myFHS.fieldsArr[7] = new HL7Field(1, fieldsep);
            myFHS.fieldsArr[7].strCompenents[0] = "";
            myFHS.fieldsArr[8] = new HL7Field(1, fieldsep);
            // The file name field is sendApp followed by the constant suffix, e.g. "APP" gives
            // "APP.ORU.20060817a.hl7".
            myFHS.fieldsArr[8].strCompenents[0] = sendApp + strFileName;
            myFHS.fieldsArr[9] = new HL7Field(1, fieldsep);
            myFHS.fieldsArr[9].strCompenents[0] = comment;

            //Make the Control ID which is TimeStamp + Device ID + 3 random digits
            Random myRan = new Random();
            // Next(999) returns 0 to 998 with no zero padding, so the suffix is one to three
            // digits and the control ID length varies.
            int randomNo = myRan.Next(999);
            // Example: stamp 20240101120000, facility ID "123", number 7 gives
            // "201401011200001237"; the clock is read again here, so it can differ from the date
            // field.
            string controlid = makeHL7Date(System.DateTime.Now) + sendFacID + randomNo.ToString();

            myFHS.fieldsArr[10] = new HL7Field(1, fieldsep);
            myFHS.fieldsArr[10].strCompenents[0] = controlid;

            myFHS.fieldsArr[11] = new HL7Field(1, fieldsep);
            myFHS.fieldsArr[11].strCompenents[0] = "";

            return myFHS.SegString;
        }
        protected static string LongDateTimeFormat
        {
            get
            {
                return "yyyyMMddHHmm";
            }
        }
        protected static string LongDateTimeFormatWithSecond
        {
            get
            {
                return "yyyyMMddHHmmss";
            }
        }
        protected static string LongDateTimeFormatWithFactionOfSecond
        {
            get
            {
                return "yyyyMMddHHmmss.FFFF";
            }
        }
        protected static string ShortDateTimeFormat
        {
            get
            {
                return "yyyyMMdd";
            }
        }
        /// <summary>
        /// Accepts yyyyMMdd, yyyyMMddHHmm or yyyyMMddHHmmss; any other length or a value with
        /// fractional seconds fails the parse.
        /// </summary>
        public static DateTime GetAsDate(string HL7DateString)
        {
            // takes string HL7DateString ( yyyymmdd ) to date variable
            try
            {
                // Drops everything from the last '-' or '+' on, so "20240101120000-0500" parses as
                // local time with the offset discarded; a null input fails here and is reported as
                // an HL7Exception.
                HL7DateString = HL7DateString.Substring(0, (HL7DateString.LastIndexOfAny(new[] { '-', '+' }) == -1 ? HL7DateString.Length : HL7DateString.LastIndexOfAny(new[] { '-', '+' })));
                string[] m_sDateTimeFormats = new string[] { LongDateTimeFormat, ShortDateTimeFormat, LongDateTimeFormatWithSecond };
                // The formats are all digits, so the current culture only affects the calendar
                // used.
                System.Globalization.CultureInfo cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
                return DateTime.ParseExact(HL7DateString, m_sDateTimeFormats, cultureInfo, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
            }

            catch (Exception ex)
            {
                // Any failure, including a null string, is rethrown as HL7Exception and the
                // original exception is not attached.
                throw new HL7Exception("ParseUtils.GetAsDate: Could not get message date string as dateTime (Date String: " + HL7DateString + ")");
            }

        }

        /// <summary>
        /// Same layout as makeFHS, except field 3 carries only the facility name instead of ID,
        /// name and type.
        /// </summary>
        private string makeBHS(string encChars, string sendApp, string sendFacID, string sendFacName, string sendFacIDType, string RecApp, string RecFac, string comment)
        {
            string strFileName = ".ORU.20060817a.hl7";
            HL7Segment myBHS = new HL7Segment(12, segSep);
            myBHS.fieldsArr[0] = new HL7Field(1, fieldsep);                 //"BHS"
            myBHS.fieldsArr[0].strCompenents[0] = "BHS";
            myBHS.fieldsArr[1] = new HL7Field(1, fieldsep);                 //Encoding Chars
            myBHS.fieldsArr[1].strCompenents[0] = encChars;
            myBHS.fieldsArr[2] = new HL7Field(1, fieldsep);                 //SendingApp
            myBHS.fieldsArr[2].strCompenents[0] = sendApp;
            myBHS.fieldsArr[3] = new HL7Field(1, fieldsep);                 //Sending Facility
            myBHS.fieldsArr[3].strCompenents[0] = sendFacName;
            myBHS.fieldsArr[4] = new HL7Field(1, fieldsep);                 //Receiving App
            myBHS.fieldsArr[4].strCompenents[0] = RecApp;
            myBHS.fieldsArr[5] = new HL7Field(1, fieldsep);                 //Receiving Facility
            myBHS.fieldsArr[5].strCompenents[0] = RecFac;
            myBHS.fieldsArr[6] = new HL7Field(1, fieldsep);                 //Date
            myBHS.fieldsArr[6].strCompenents[0] = makeHL7Date(System.DateTime.Now);
            myBHS.fieldsArr[7] = new HL7Field(1, fieldsep);
            myBHS.fieldsArr[7].strCompenents[0] = "";
            myBHS.fieldsArr[8] = new HL7Field(1, fieldsep);
            myBHS.fieldsArr[8].strCompenents[0] = sendApp + strFileName;
            myBHS.fieldsArr[9] = new HL7Field(1, fieldsep);
            myBHS.fieldsArr[9].strCompenents[0] = comment;

            //Make the Control ID which is TimeStamp + Device ID + 3 random digits
            Random myRan = new Random();
            int randomNo = myRan.Next(999);
            string controlid = makeHL7Date(System.DateTime.Now) + sendFacID + randomNo.ToString();

            myBHS.fieldsArr[10] = new HL7Field(1, fieldsep);
            myBHS.fieldsArr[10].strCompenents[0] = controlid;

            myBHS.fieldsArr[11] = new HL7Field(1, fieldsep);
            myBHS.fieldsArr[11].strCompenents[0] = "";

            return myBHS.SegString;
        }
        /// <summary>
        /// Batch trailer: BTS-1 is the message count in the batch.
        /// </summary>
        private string makeBTS(int messCount)
        {
            HL7Segment myBTS = new HL7Segment(2, segSep);
            myBTS.fieldsArr[0] = new HL7Field(1, fieldsep);                 //"BTS"
            myBTS.fieldsArr[0].strCompenents[0] = "BTS";
            myBTS.fieldsArr[1] = new HL7Field(1, fieldsep);                 //Message Count
            myBTS.fieldsArr[1].strCompenents[0] = messCount.ToString();
            return myBTS.SegString;
        }
        /// <summary>
        /// File trailer: FTS-1 is the number of batches in the file.
        /// </summary>
        private string makeFTS(int batchCount)
        {
            HL7Segment myFTS = new HL7Segment(2, segSep);
            myFTS.fieldsArr[0] = new HL7Field(1, fieldsep);                 //"FTS"
            myFTS.fieldsArr[0].strCompenents[0] = "FTS";
            myFTS.fieldsArr[1] = new HL7Field(1, fieldsep);                 //Message Count
            myFTS.fieldsArr[1].strCompenents[0] = batchCount.ToString();
            return myFTS.SegString;
        }
        /// <summary>
        /// Assumes a 2.3.1 ORU_R01; any other message type reaches getPatient as null.
        /// </summary>
        public static void parseMessage(IMessage m)
        {
            ORU_R01 oru = m as ORU_R01;
            ELRPatient p = getPatient(oru);
            Console.WriteLine("*** Patient Details ***"); outputPatientDetails(p);
            Console.WriteLine("");
            Console.WriteLine("*** Patient Address Details ***");
            foreach (ELRAddressDTO addr in p.myAddresses)
            {
                outputAddressDetails(addr);
            }
            Console.WriteLine("");
            Console.WriteLine("*** Patient Blood Test Details ***");
            foreach (LabTestDTO dto in p.myBloodLeadTests)
            {
                outputBloodLeadTestDetails(dto);
            }
        }
        /// <summary>
        /// Only "2.3.1" is handled; for any other version p stays null and nothing is printed.
        /// </summary>
        public static void parseMessage(IMessage m, string version)
        {
            ELRPatient p = null;

            if (version == "2.3.1")
            {
                p = getPatient(m as ORU_R01);
            }

            if (p != null)
            {
                Console.WriteLine("*** Patient Details ***"); outputPatientDetails(p);
                Console.WriteLine("");
                Console.WriteLine("*** Patient Address Details ***");
                foreach (ELRAddressDTO addr in p.myAddresses)
                {
                    outputAddressDetails(addr);
                }
                Console.WriteLine("");
                Console.WriteLine("*** Patient Blood Test Details ***");
                foreach (LabTestDTO dto in p.myBloodLeadTests)
                {
                    outputBloodLeadTestDetails(dto);
                }
            }
        }
        public static ELRPatient getPatient(ORU_R01 oru)
        {
            return HHLPSS_V231_Parser.getPatient(oru);
        }
        /// <summary>
        /// Dispatches to the parser that matches the HL7 version; a message of the wrong type for
        /// the version is passed on as null.
        /// </summary>
        public static ELRPatient getPatient(IMessage m, string version)
        {
            ELRPatient myPatient = new ELRPatient();
            switch (version)
            {
                case "2.3.1":
                    ORU_R01 oru = m as ORU_R01;
                    myPatient = HHLPSS_V231_Parser.getPatient(oru);
                    break;

                case "2.5.1":
                    NHapi.Model.V251.Message.ORU_R01 oru251 = m as NHapi.Model.V251.Message.ORU_R01;
                    myPatient = HHLPSS_HL7_V251_Parser.getPatient(oru251);
                    break;
                default:
                    // Only "2.3.1" and "2.5.1" are accepted, and the match is exact, so "2.5" is
                    // rejected.
                    throw new HL7Exception("Invalid Message Version - " + version);
            }
            return myPatient;
        }
        private static void outputPatientDetails(ELRPatient p)
        {
            // A patient with no birth date prints DateTime's default long date.
            Console.WriteLine("Name: " + p.myLastname + ", " + p.myFirstname + " " + p.myMiddlename + " | Birthdate: " + p.myBdate.ToLongDateString());
            Console.WriteLine(" | Sex: " + p.myGender);
        }
        private static string getGender(ELRPatient p)
        {
            return "";
        }
        private static void outputAddressDetails(ELRAddressDTO a)
        {
            Console.WriteLine("Address: " + a.myAddressText);
            Console.WriteLine("City: " + a.myCityName + ", - State: " + a.myState + "   Zip: " + a.myZipcode);
        }
        private static void outputBloodLeadTestDetails(LabTestDTO l)
        {
            Console.WriteLine("Test Date: " + l.TieredDate.ToLongDateString() + " Patient: " + l.myPatient);
            // The result is prefixed with its comparator, e.g. "<" and "3.3" give "<3.3".
            Console.WriteLine("Units: " + l.TestUnits + ", - Result: " + l.ResultComparator + l.TestResultString + "   Test Method: " + l.TestMethod + "| " + l.ReferringLabName);
        }

        /// <summary>
        /// Tests codes with enum of Required Fields and returns true if found.
        /// </summary>
        /// <param name="rf">RequiredFields code to test</param>
        /// <param name="rfList">list of required fields</param>
        /// <returns>true if enum is listed in rfList</returns>
        public static bool isRequired(RequiredFields rf, List<RequiredFields> rfList)
        {
            return rfList.Contains(rf);
        }

        /// <summary>
        /// Passing in an enum type and a string code value and it will return the Enum value as a string.
        /// Will return missing display (short circuit) if code is null or empty.
        /// This is the C# equivalent of the non-existent GetName() in the generated Java code.
        /// </summary>
        /// <param name="enumType">enum type, such as typeof(VocabularyIndexNames)</param>
        /// <param name="code">code value to test</param>
        /// <returns>name of the string value of the enum (yes, its doable!) If a null or empty string, it will return "".</returns>
        public static string GetVocabularyEnumText(Type enumType, string code)
        {

            return GetVocabularyEnumText(enumType, code, "");
        }

        /// <summary>
        /// Passing in an enum type and a string code value and it will return the Enum value as a string with a short circuit in case of null value.
        /// This is the C# equivalent of the non-existent GetName() in the generated Java code.
        /// </summary>
        /// <param name="enumType">enum type, such as typeof(VocabularyIndexNames)</param>
        /// <param name="code">code value to test</param>
        /// <param name="missingDisplay">value to return for short circuit on null. If a null or empty string, it will return "".</param>
        /// <returns>name of the string value of the enum (yes, its doable!)</returns>
        public static string GetVocabularyEnumText(Type enumType, string code, string missingDisplay)
        {
            // Null or empty returns missingDisplay unchanged; a whitespace code goes on and fails
            // in Convert.ToInt32.
            if (code == null || code == string.Empty)
            {
                return missingDisplay;
            }


            // Look for value, if it is not there, then we got a bad code (1804)
            string strVal = Enum.GetName(enumType, Convert.ToInt32(code));
            if (strVal == null || strVal == string.Empty)
            {
                // A number that matches no member of the enum is shown as "ERROR".
                return "ERROR";
            }

            // Order matters: "_per_" becomes "/" before the remaining "_" becomes " -", e.g.
            // "ug_per_dL" gives "ug/dL".
            strVal = strVal.Replace("_per_", "/");
            strVal = strVal.Replace("_", " -");

            char[] c = strVal.ToCharArray();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // c[0] is safe because Enum.GetName never returns an empty name once the check above
            // has passed.
            sb.Append(c[0]);
            bool nextIsUpper = false;
            bool prevIsUpper = false;

            // Puts a space before each capital letter unless it sits inside a run of capitals,
            // e.g. "VenousBlood" gives "Venous Blood" and "ABCTest" stays together as "ABCTest".
            for (int i = 1; i < c.Length; i++)
            {
                string strCurVal = c[i].ToString();

                string strPrevVal = c[i - 1].ToString();
                // Digits and punctuation equal their upper case form, so they count as upper case
                // here.
                prevIsUpper = (strPrevVal == strPrevVal.ToUpper());

                // The last character always counts as having an upper-case next character.
                nextIsUpper = ((i == c.Length - 1) || ((i < c.Length - 1) && (c[i + 1].ToString() == c[i + 1].ToString().ToUpper())));

                if ((strCurVal == strCurVal.ToUpper()) && Char.IsLetter(c[i]) && !(nextIsUpper && prevIsUpper))
                {
                    sb.Append(" ");
                }
                sb.Append(strCurVal);

            }

            return sb.ToString();
        }

        /// <summary>
        /// Input a list of integer codes and convert to a list of Required Fields.
        /// Used to pass the configuration of required fields to DTO's.
        /// </summary>
        /// <param name="codeList">List(int) entries that match RequiredFields enums</param>
        /// <returns>List(RequiredField) of matching entry.</returns>
        public static List<RequiredFields> getCodeList(List<int> codeList)
        {
            List<RequiredFields> rfList = new List<RequiredFields>();

            if (codeList != null)
            {
                foreach (int ci in codeList)
                {
                    RequiredFields rf = (RequiredFields)Enum.Parse(typeof(RequiredFields), ci.ToString(), true);
                    rfList.Add(rf);
                }
            }
            return rfList;
        }
    }
}
