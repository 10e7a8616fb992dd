/*
 * Holds one patient as filled in by the parser, checks that the fields named in requirementList
 * are present, and turns the record into a PatientInfoDTO with addresses, blood tests, provider,
 * institution and guardian. BuildHHLPSSPatient drives the conversion: private helpers each map one
 * part, and ValidateDates then checks the first blood test's dates against the birth date and the
 * current time. Errors from CheckFieldRequirements and ValidateDates collect in parserErrors,
 * which ParserErrorString joins. Converting the blood tests also rewrites AnalysisLaboratory,
 * ReferralLaboratory and PatientNote, and getProvider rewrites provID, so FindMatchingLab sees the
 * laboratory of the last test converted. The static helpers map free text from the report to fixed
 * numeric codes.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.UserManagement;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.Environmental;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ClinicalCase;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Common;
using DALRIVIK.Lead.HHLPSS.SharedEnums;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic;

using DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator;

using DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities;
using System.Linq;
using System.Text.RegularExpressions;

namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects
{
    public class ELRPatient
    {
        /// <summary>
        /// Backing fields for the string properties below; both constructors set the id and name
        /// fields to empty strings, so the name checks in CheckFieldRequirements see "" rather than
        /// null until the parser assigns values.
        /// </summary>
        private string patientID, providerID, gendercode, lastname, firstname, middlename;
        /// <summary>
        /// A default DateTime equals DateTime.MinValue, which BuildHHLPSSPatient treats as a birth
        /// date that was never set.
        /// </summary>
        private DateTime birthdate;
        private string areacode;
        private string phoneNumber;
        private string deceasedInd;
        private DateTime deceaseTime;
        /// <summary>
        /// Of these, only the multiple-birth indicator, Medicaid number and social security number
        /// are read by BuildHHLPSSPatient; the others are stored and exposed through their
        /// properties.
        /// </summary>
        private string education, emailaddr, medicaidnum, medicalrecordnum, multibirthind, birthorder, namepre, namesuf, religion, ssn, stateIdentifier;
        /// <summary>
        /// Copied unchanged into the patient identifier's LanguageSpoken.CodedValue by
        /// BuildHHLPSSPatient.
        /// </summary>
        private string languageSpoken;
        private string rolecode, racecode, ethncode;
        private string patientNote;

        /// <summary>
        /// The constructor puts an empty provider here so getProvider can read its fields;
        /// assigning null through Provider would make getProvider, and so BuildHHLPSSPatient and
        /// the Provider requirement check, throw.
        /// </summary>
        private ELRProviderDTO myDoctor;
        /// <summary>
        /// No constructor sets this, so the parser must assign PatientGuardian before
        /// BuildHHLPSSPatient or a Guardian requirement check, both of which read its name fields.
        /// </summary>
        private ELRGuardianDTO myGuardian;
        /// <summary>
        /// Replaced once per lab test by getHHLPSSBloodTestList, so after a conversion both
        /// laboratory fields describe the last test in myBloodLeadTests.
        /// </summary>
        private ELRProducerLaboratoryDTO analysisLab;
        private ELRProducerLaboratoryDTO referralLab;

        [DataMember]
        public ELRPersonNameDTO[] myNames;
        [DataMember]
        public ELRTelephoneNumberDTO[] myPhoneNumbers;
        [DataMember]
        public ELRPatientRaceDTO[] RaceList;
        [DataMember]
        public ELRPatientEthnicGroupDTO[] EthnicGroupList;
        [DataMember]
        public ELRAddressDTO[] myAddresses;
        [DataMember]
        public LabTestDTO[] myBloodLeadTests;

        //Members below this line are used by the refactored ELR ParseLOgic and are constructed by the parser. When the follwoing item is set to true, all required items were present.
        //The list of field requireemnts are set in the page, and following the parsing of the ELR record, this list is processed. If any element that is required to enter the 
        //HHLPSS database is absent, processing is terminated, and the error logged to the parserErrors list
        [DataMember]
        public bool requiredElements;

        [DataMember]
        public List<string> parserErrors;

        [DataMember]
        public IList<RequiredFields> requirementList;

        [DataMember]
        public string myAreaCode
        {
            get
            {
                return areacode;
            }

            set
            {
                areacode = value;
            }
        }

        [DataMember]
        public string myPhoneNumber
        {
            get
            {
                return phoneNumber;
            }

            set
            {
                phoneNumber = value;
            }
        }

        [DataMember]
        public string myID
        {
            get
            {
                return patientID;
            }

            set
            {
                patientID = value;
            }
        }

        [DataMember]
        public string provID
        {
            get
            {
                return providerID;
            }

            set
            {
                providerID = value;
            }
        }

        [DataMember]
        public string myGender
        {
            get
            {
                return gendercode;
            }

            set
            {
                gendercode = value;
            }
        }

        [DataMember]
        public string myLastname
        {
            get
            {
                return lastname;
            }

            set
            {
                lastname = value;
            }
        }

        [DataMember]
        public string myFirstname
        {
            get
            {
                return firstname;
            }

            set
            {
                firstname = value;
            }
        }

        [DataMember]
        public string myMiddlename
        {
            get
            {
                return middlename;
            }

            set
            {
                middlename = value;
            }
        }

        [DataMember]
        public DateTime myBdate
        {
            get
            {
                return birthdate;
            }

            set
            {
                birthdate = value;
            }
        }

        [DataMember]
        public String DeceasedIndicator
        {
            get
            {
                return deceasedInd;
            }

            set
            {
                deceasedInd = value;
            }
        }

        [DataMember]
        public DateTime DeceasedDate
        {
            get
            {
                return deceaseTime;
            }

            set
            {
                deceaseTime = value;
            }
        }

        [DataMember]
        public String EducationLevel
        {
            get
            {
                return education;
            }

            set
            {
                education = value;
            }
        }

        [DataMember]
        public String EmailAddress
        {
            get
            {
                return emailaddr;
            }

            set
            {
                emailaddr = value;
            }
        }

        [DataMember]
        public String MedicaidNumber
        {
            get
            {
                return medicaidnum;
            }

            set
            {
                medicaidnum = value;
            }
        }

        [DataMember]
        public String MedicalRecordNumber
        {
            get
            {
                return medicalrecordnum;
            }

            set
            {
                medicalrecordnum = value;
            }
        }

        [DataMember]
        public String MultipleBirthIndicator
        {
            get
            {
                return multibirthind;
            }

            set
            {
                multibirthind = value;
            }
        }

        [DataMember]
        public String MultiBirthOrder
        {
            get
            {
                return birthorder;
            }

            set
            {
                birthorder = value;
            }
        }

        [DataMember]
        public String NamePrefix
        {
            get
            {
                return namepre;
            }

            set
            {
                namepre = value;
            }
        }

        [DataMember]
        public String NameSuffix
        {
            get
            {
                return namesuf;
            }

            set
            {
                namesuf = value;
            }
        }

        [DataMember]
        public String ReligiousAffiliation
        {
            get
            {
                return religion;
            }

            set
            {
                religion = value;
            }
        }

        [DataMember]
        public String SocialSecurityNumber
        {
            get
            {
                return ssn;
            }

            set
            {
                ssn = value;
            }
        }

        [DataMember]
        public String StateIdentifier
        {
            get
            {
                return stateIdentifier;
            }

            set
            {
                stateIdentifier = value;
            }
        }

        [DataMember]
        public String LanguageSpoken
        {
            get
            {
                return languageSpoken;
            }

            set
            {
                languageSpoken = value;
            }
        }

        [DataMember]
        public String RoleCode
        {
            get
            {
                return rolecode;
            }

            set
            {
                rolecode = value;
            }
        }

        [DataMember]
        public String RaceCode
        {
            get
            {
                return racecode;
            }

            set
            {
                racecode = value;
            }
        }

        [DataMember]
        public String EthnicityCode
        {
            get
            {
                return ethncode;
            }

            set
            {
                ethncode = value;
            }
        }

        [DataMember]
        public ELRProviderDTO Provider
        {
            get
            {
                return myDoctor;
            }

            set
            {
                myDoctor = value;
            }
        }

        [DataMember]
        public ELRGuardianDTO PatientGuardian
        {
            get
            {
                return myGuardian;
            }

            set
            {
                myGuardian = value;
            }
        }

        [DataMember]
        public ELRMedicalOrganizationDTO PatientMedicalOrganization { get; set; }

        [DataMember]
        public ELRProducerLaboratoryDTO AnalysisLaboratory
        {
            get
            {
                return analysisLab;
            }

            set
            {
                analysisLab = value;
            }
        }

        [DataMember]
        public ELRProducerLaboratoryDTO ReferralLaboratory
        {
            get
            {
                return referralLab;
            }

            set
            {
                referralLab = value;
            }
        }

        [DataMember]
        public string ParserErrorString
        {
            get
            {
                return string.Join("|", parserErrors);
            }
        }

        [DataMember]
        public string PatientNote
        {
            get
            {
                return patientNote;
            }

            set
            {
                patientNote = value;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ELRPatient"/> class.
        /// </summary>
        public ELRPatient()
        {
            // Sets the defaults every instance starts from: empty identity strings, an unset birth
            // date, no addresses or tests, an empty provider, an empty error list and the three
            // default requirements.
            myID = "";
            provID = "";
            myGender = "";
            myFirstname = "";
            myLastname = "";
            myMiddlename = "";
            myBdate = new DateTime();
            myAddresses = null;
            myBloodLeadTests = null;
            // An empty provider lets getProvider copy null names rather than fail when the report
            // named no provider.
            myDoctor = new ELRProviderDTO();

            parserErrors = new List<string>();
            requiredElements = false;
            // Only these three checks run unless the caller adds more; address, guardian, provider
            // and blood-test checks are opt-in.
            requirementList = new List<RequiredFields>();
            requirementList.Add(RequiredFields.LastName);
            requirementList.Add(RequiredFields.FirstName);
            requirementList.Add(RequiredFields.BirthDate);
            languageSpoken = "";
            parserErrors = new List<string>();
        }

        /// <summary>
        /// Calls the parameterless constructor and then assigns the same defaults again, so the
        /// returned object starts in the same state as new ELRPatient().
        /// </summary>
        public static ELRPatient New()
        {
            var model = new ELRPatient();
            model.myID = "";
            model.provID = "";
            model.myGender = "";
            model.myFirstname = "";
            model.myLastname = "";
            model.myMiddlename = "";
            model.myBdate = new DateTime();
            model.myAddresses = null;
            model.myBloodLeadTests = null;
            model.myDoctor = new ELRProviderDTO();

            model.parserErrors = null;
            model.requiredElements = false;
            model.requirementList = new List<RequiredFields>();
            model.requirementList.Add(RequiredFields.LastName);
            model.requirementList.Add(RequiredFields.FirstName);
            model.requirementList.Add(RequiredFields.BirthDate);
            model.parserErrors = new List<string>();
            return model;
        }
        
        /// <summary>
        /// Builds a patient from an object array: index 0 is the id, 1 the provider id, 4 the birth
        /// date, 5 the first name, 6 the last name and 7 the middle name; indexes 2 and 3 are not
        /// read. It runs the parameterless constructor first, so the requirement list and defaults
        /// are in place.
        /// </summary>
        public ELRPatient(Object[] items) : this()
        {
            myID = (String)items[0];
            myGender = "";
            provID = (String)items[1];
            myFirstname = (String)items[5];
            myLastname = (String)items[6];
            // Only the middle name may arrive as DBNull, which becomes an empty string; items[7]
            // must not be null because GetType is called on it, and the other indexes must hold a
            // string or DateTime or the casts throw InvalidCastException.
            if (items[7].GetType() != System.Type.GetType("System.DBNull"))
            {
                myMiddlename = (String)items[7];
            }
            else
            {
                myMiddlename = "";
            }
            myBdate = (DateTime)items[4];
            parserErrors = new List<string>();
        }

        /// <summary>
        /// Each message names the field, for example "Field: Last Name: Missing".
        /// </summary>
        public void addValidationError(string fieldName, string errorMessage)
        {
            parserErrors.Add("Field: " + fieldName + ": " + errorMessage);
        }

        /// <summary>
        /// Walks requirementList in order and returns false at the first unmet requirement, after
        /// logging one message and clearing requiredElements; it returns true and sets
        /// requiredElements only when every listed check passes, including when the list is empty.
        /// The blood-test and provider checks call the conversion helpers, so they also rewrite the
        /// laboratory properties, PatientNote and provID.
        /// </summary>
        public Boolean CheckFieldRequirements()
        {
            RequiredDataValidator validator;

            foreach (RequiredFields requirement in requirementList)
            {
                decimal myDecimal;


                switch (requirement)
                {
                    case RequiredFields.BirthDate:
                        // Whether the birth date passes is decided by RequiredDataValidator for
                        // the date data type.
                        validator = new RequiredDataValidator(DataFieldValidator.ValidationDataType.DataDate);

                        if (!validator.isValid(myBdate))
                        {
                            addValidationError("Birth Date", validator.ValidationError);
                            requiredElements = false;
                            return (false);
                        }
                        break;
                    case RequiredFields.PatientAddress:
                        // Fails on an empty address array; myAddresses itself must already be
                        // assigned.
                        if (myAddresses.Length < 1)
                        {
                            addValidationError("Patient Address", "No Patient Address");
                            requiredElements = false;
                            return (false);
                        }
                        break;
                    case RequiredFields.Guardian:
                        validator = new RequiredDataValidator();
                        // Fails only when both guardian names are invalid, so a guardian with a
                        // first name alone or a last name alone passes.
                        if (!validator.isValid(myGuardian.LastName) && !validator.isValid(myGuardian.FirstName))
                        {
                            addValidationError("Patient Guardian", "No Patient Guardian First and Last Name");
                            requiredElements = false;
                            return (false);
                        }
                        break;
                    case RequiredFields.FirstName:
                        // Null or empty fails; a name made only of spaces has a nonzero length and
                        // passes.
                        if ((firstname == null) || (firstname.Length == 0))
                        {
                            addValidationError("First Name", "Missing");
                            requiredElements = false;
                            return (false);
                        }
                        break;
                    case RequiredFields.LastName:
                        if ((lastname == null) || (lastname.Length == 0))
                        {
                            addValidationError("Last Name", "Missing");
                            requiredElements = false;
                            return (false);
                        }
                        break;
                    case RequiredFields.Provider:
                        validator = new RequiredDataValidator();

                        // Fails only when provider last name, provider first name and organization
                        // name are all null; empty strings count as present.
                        if ((this.getProvider().LastName == null) && (this.getProvider().FirstName == null) && (this.getInstitution().OrgName == null))
                        {
                            addValidationError("Provider/Institution", "No Provider or Institution");
                            requiredElements = false;
                            return (false);
                        }
                        break;
                    case RequiredFields.BloodTestSampleType:
                        validator = new RequiredDataValidator();
                        // SampleType is assigned for every converted test, so the inner break ends
                        // the loop after the first test and only that test's description length is
                        // checked.
                        foreach(var test in this.getHHLPSSBloodTestList())
                        {
                            if(test.SampleType != null)
                            {
                                if (test.SampleType.Description.Length <= 0)
                                {
                                    addValidationError("Blood Test", "No Specimen Source");
                                    requiredElements = false;
                                    return (false);
                                }
                                break;
                            }
                        }
                        break;
                    case RequiredFields.BloodTestResult:
                        validator = new RequiredDataValidator();
                        // The loop ends at the first test with a non-null Result, so only tests
                        // before it are examined; a null Result there fails. Result is null for
                        // text that does not parse as a decimal and for CE, ST and TX results, so
                        // tests [4.2, text] pass while [text, 4.2] fail.
                        foreach (var test in this.getHHLPSSBloodTestList())
                        {
                            if (test.Result != null)
                            {
                                if (test.Result != null || Decimal.TryParse(test.Result.ToString(), out myDecimal)) break;
                                else
                                {
                                    addValidationError("Blood Test Result", "No Numerical Result");
                                    requiredElements = false;
                                    return (false);
                                }
                            }
                            else
                            {
                                addValidationError("Blood Test Result", "No Numerical Result");
                                requiredElements = false;
                                return (false);
                            }
                        }
                        break;
                    case RequiredFields.BloodTestDateTested:
                        // Every test must have a draw date; getHHLPSSBloodTestList leaves
                        // DateDrawn null when the lab test's TieredDate is DateTime.MinValue.
                        foreach (var test in this.getHHLPSSBloodTestList())
                        {
                            if (!test.DateDrawn.HasValue)
                            {
                                addValidationError("Tiered Date", "No Tiered Date / Tiered Date Backup");
                                requiredElements = false;
                                return (false);
                            }
                        }
                        break;
                }
            }
            // Reached only when no check returned early.
            requiredElements = true;
            return (requiredElements);
        }


        /// <summary>
        /// Build HHLPSS Patient
        /// </summary>
        /// <returns>PatientInfoDTO</returns>
        public PatientInfoDTO BuildHHLPSSPatient()
        {
            if (this == null)
                return null;

            // Builds the output in a fixed order: name and birth date, demographics, SSN, twin
            // flag, Medicaid number and phone, then the address, test, provider, institution and
            // guardian lists, and finally the date checks, which read the finished test list and
            // birth date.
            PatientInfoDTO newPat = new PatientInfoDTO();
            newPat.Patient = new PatientIdentifierDTO()
            {
                LastName = myLastname,
                MiddleName = myMiddlename,
                FirstName = myFirstname
            };

            // An unset birth date becomes January 1 of the year after the current one, a date
            // later than any past draw date, so the first-test comparison in ValidateDates reports
            // it.
            if (myBdate != DateTime.MinValue)
            {
                newPat.Patient.DateOfBirth = myBdate;
            }
            else
            {
                newPat.PatientRejectReason = "Patient Date of Birth Not Set";
                newPat.Patient.DateOfBirth = new DateTime(DateTime.Now.Year + 1, 1, 1);
            }

            newPat.Patient.Sex = this.getGender();

            int? ethnicityId = null;
            string ethnicityText = String.Empty;
            
            // The display text is preferred; EthnicGroupDescription() supplies the text only when
            // the first entry has no DisplayValue.
            if (EthnicGroupList != null)
            {
                ethnicityId = EthnicGroupList[0].HHLPSSVocabValue();
                if (EthnicGroupList[0].DisplayValue != null)
                {
                    ethnicityText = EthnicGroupList[0].DisplayValue;
                }
                else
                {
                    ethnicityText = EthnicGroupList[0].EthnicGroupDescription();
                }
            }

            newPat.Patient.Ethnicity = IdDescriptionDTO.Create(ethnicityId, ethnicityText);

            var raceIdVal = this.getRaceList();
            // An empty race list is replaced by a single Unknown entry, so the patient always
            // carries at least one race.
            if (raceIdVal.Count > 0)
            {
                newPat.Patient.Race = raceIdVal.ToList();
            }
            else
            {
                newPat.Patient.Race = new List<IdDescriptionDTO>();
                newPat.Patient.Race.Add(IdDescriptionDTO.Create((int)PersonRaceEnum.Unknown, "Unknown"));
            }

            newPat.Patient.LanguageSpoken.CodedValue = this.languageSpoken;
            // The null-conditional Trim keeps a missing SSN as null instead of throwing.
            string validSSN = SocialSecurityNumber?.Trim();
            newPat.Patient.SSN = DALRIVIK.Lead.HHLPSS.Service.Contract.Common.Utilities.IsValidSSN(validSSN) ? validSSN : null;

            bool isTwin;
            // Upper-casing makes "y" and "yes" match too.
            if (!string.IsNullOrEmpty(MultipleBirthIndicator))
            {
                string multipleBirthIndicator = MultipleBirthIndicator.ToUpper();
                isTwin = multipleBirthIndicator == "Y" || multipleBirthIndicator == "YES";
            }
            else
                isTwin = false;

            newPat.Patient.Twin = isTwin;

            newPat.Patient.MedicaidNo = this.MedicaidNumber;

            if (myPhoneNumber != null && myPhoneNumber != string.Empty)
            {
                // Formatting is stripped. A number then longer than 7 digits is assumed to include
                // an area code, and its first 3 digits are dropped, so the separate myAreaCode is
                // used instead. Example: "(555) 123-4567" becomes "5551234567", then "1234567".
                myPhoneNumber = myPhoneNumber.Replace(" ", "").Replace("(", "").Replace(")", "").Replace("-", "");
                if (myPhoneNumber.Length > 7)
                {
                    myPhoneNumber = myPhoneNumber.Remove(0, 3);
                }
            }

            // The area code is added back here in place of the digits dropped above, then all
            // formatting is stripped again and the digits are parsed as a number and shown as
            // ###-###-####, for example "555" and "1234567" give "555-123-4567". Any character
            // other than digits, spaces, parentheses and hyphens makes Convert.ToInt64 throw
            // FormatException, and leading zeros are lost in the conversion.
            string fullNumber = myAreaCode + "-" + myPhoneNumber;
            newPat.Patient.TelephoneText = string.IsNullOrEmpty(myPhoneNumber) ? null : String.Format("{0:###-###-####}", System.Convert.ToInt64((fullNumber.Replace(" ", "").Replace("(", "").Replace(")", "").Replace("-", ""))));
            

            // Each list is built fresh from the parser's arrays; the blood-test conversion runs
            // before PatientNote is read, so note text from ST or TX results reaches the output.
            newPat.AddressList = new List<ValidatedAddressDTO>(this.getHHLPSSAddressList());
            newPat.BloodTestList = new List<BloodTestDTO>(this.getHHLPSSBloodTestList());
            newPat.Provider = this.getProvider();
            newPat.Institution = this.getInstitution();
            newPat.GuardianList = new List<GuardianNameDTO>(this.getGuardians());
            newPat.PatientNote = PatientNote;

            // Must run last, after BloodTestList and DateOfBirth are filled, and it assigns
            // PatientRejectReason again in every case.
            ValidateDates(newPat);

            return newPat;
        }

        /// <summary>
        /// Checks only the first blood test. The comparisons run as an else-if chain, so at most
        /// one date error is added per call; a comparison on DateTime? with a null side is false,
        /// so missing dates skip their checks. The reject reason ends as "Invalid Dates" on any
        /// error and as an empty string otherwise.
        /// </summary>
        private void ValidateDates(PatientInfoDTO patientInfo)
        {
            bool hasErrors = false;

            // With no tests there is nothing to compare, so one error is logged and the method
            // returns before the final reject-reason assignment.
            if (patientInfo.BloodTestList.Count == 0)
            {
                parserErrors.Add("Missing OBX segment");
                patientInfo.PatientRejectReason = "Invalid Dates";
                hasErrors = true;
                return;
            }

            // A birth date later than the draw date is rejected; with the placeholder birth date
            // from BuildHHLPSSPatient, any past draw date lands here.
            if (patientInfo.Patient.DateOfBirth > patientInfo.BloodTestList[0].DateDrawn)
            {
                parserErrors.Add("Date of Drawn must be greater than Date of Birth");
                hasErrors = true;
            }
            else if (patientInfo.BloodTestList[0].DateReceived != null && (patientInfo.BloodTestList[0].DateDrawn
                > patientInfo.BloodTestList[0].DateReceived))
            {
                parserErrors.Add("Date of Drawn must be greater than Date of Birth");
                hasErrors = true;
            }
            else if (patientInfo.BloodTestList[0].DateAnalyzed != null && (patientInfo.BloodTestList[0].DateReceived
                > patientInfo.BloodTestList[0].DateAnalyzed))
            {
                parserErrors.Add("Date of Analyzed must be greater than Date of Received");
                hasErrors = true;
            }
            else if (patientInfo.BloodTestList[0].DateDrawn != null && (patientInfo.BloodTestList[0].DateDrawn > System.DateTime.Now))
            {
                parserErrors.Add("Date of Drawn must be less than present date");
                hasErrors = true;
            }
            else if (patientInfo.BloodTestList[0].DateReceived != null && (patientInfo.BloodTestList[0].DateReceived > System.DateTime.Now))
            {
                parserErrors.Add("Date of Received must be less than present date");
                hasErrors = true;
            }
            else if (patientInfo.BloodTestList[0].DateAnalyzed != null && (patientInfo.BloodTestList[0].DateAnalyzed > System.DateTime.Now))
            {
                parserErrors.Add("Date of Analyzed must be less than present date");
                hasErrors = true;
            }

            patientInfo.PatientRejectReason = hasErrors ? "Invalid Dates" : string.Empty;
        }

        /// <summary>
        /// Converts the ELR address list to the format required by HHLPSS
        /// </summary>
        /// <returns></returns>
        public AddressDTO[] getAddressList()
        {
            // Maps each parsed address to an AddressDTO in the same order; state and city carry
            // only their text with the id fixed at -1, and no county is set. myAddresses must be
            // assigned, and an empty array gives an empty result.
            AddressDTO[] myAddressList;
            int i = 0;
            myAddressList = new AddressDTO[myAddresses.Length];

            foreach (ELRAddressDTO myAddress in myAddresses)
            {
                AddressDTO addr = new AddressDTO();
                addr.AddressLine1 = myAddress.myAddressText;
                addr.AddressLine2 = myAddress.myAddressLine2;
                addr.State = new IdDescriptionDTO();
                addr.State.Description = myAddress.myState;
                addr.State.Id = -1;
                addr.City = new IdDescriptionDTO();
                addr.City.Description = myAddress.myCityName;
                addr.City.Id = -1;
                addr.Zip = myAddress.myZipcode;

                myAddressList[i] = addr;
                i++;
            }
            return (myAddressList);
        }

        private ValidatedAddressDTO[] getHHLPSSAddressList()
        {
            // Same mapping as getAddressList, but into ValidatedAddressDTO and with a county
            // added, in the same order as myAddresses.
            ValidatedAddressDTO[] myAddressList;
            int i = 0;
            myAddressList = new ValidatedAddressDTO[myAddresses.Length];

            foreach (ELRAddressDTO myAddress in myAddresses)
            {
                ValidatedAddressDTO addr = new ValidatedAddressDTO();
                addr.AddressLine1 = myAddress.myAddressText;
                addr.AddressLine2 = myAddress.myAddressLine2;
                addr.State = new IdDescriptionDTO();
                addr.State.Description = myAddress.myState;
                addr.State.Id = -1;
                addr.City = new IdDescriptionDTO();
                addr.City.Description = myAddress.myCityName;
                addr.City.Id = -1;
                addr.County = new IdDescriptionDTO();

                // A county that parses as an integer is kept as its id, for example "17" gives Id
                // 17; any other text such as a county name goes into Description, and a null
                // county gives an empty Description.
                if (myAddress.myCounty != null)
                {
                    int myCountyNumber;

                    if (Int32.TryParse(myAddress.myCounty, out myCountyNumber))
                    {
                        addr.County.Id = myCountyNumber;

                    }
                    else
                    {
                        addr.County.Description = myAddress.myCounty;
                    }
                }
                else
                {
                    addr.County.Description = string.Empty;
                }
                addr.Zip = myAddress.myZipcode;

                myAddressList[i] = addr;
                i++;
            }
            return (myAddressList);
        }

        

        private BloodTestDTO[] getHHLPSSBloodTestList()
        {
            // Converts each parsed lab test into a BloodTestDTO in the same order.
            // DateTime.MinValue dates are treated as absent: the draw date becomes null, while
            // analysis and received dates are simply left unassigned. Result handling depends on
            // ResultTypeCode, and sample type, blood sample type and lab method are assigned for
            // every test, falling back to fixed codes when the source text is missing.
            BloodTestDTO[] myBloodTestList;
            int i = 0;
            myBloodTestList = new BloodTestDTO[myBloodLeadTests.Length];

            foreach (LabTestDTO labTest in myBloodLeadTests)
            {
                BloodTestDTO bldTest = new BloodTestDTO();

                if (labTest.AnalysisDate != System.DateTime.MinValue)
                { bldTest.DateAnalyzed = labTest.AnalysisDate; }

                if (labTest.TieredDate != System.DateTime.MinValue)
                { 
                    bldTest.DateDrawn = labTest.TieredDate; 
                }
                else
                {
                    bldTest.DateDrawn = null;
                }
                if (labTest.ReceivedDate != System.DateTime.MinValue)
                { bldTest.DateReceived = labTest.ReceivedDate; }
                bldTest.LabSampleNo = labTest.myID;

                bldTest.TestLaboratary = new LabDTO();
                bldTest.TestLaboratary.LabName = labTest.AnalyzingLabName;
                bldTest.TestLaboratary.CLIANo = labTest.AnalyzingLabID;
                bldTest.ReferralLaboratary = new LabDTO();
                bldTest.ReferralLaboratary.CLIANo = labTest.ReferringLabID;
                bldTest.ReferralLaboratary.LabName = labTest.ReferringLabName;

                // These overwrite the instance's laboratory properties on every pass, so the last
                // test decides what FindMatchingLab later compares; an empty test list leaves them
                // unchanged.
                this.AnalysisLaboratory = new ELRProducerLaboratoryDTO();
                
                this.AnalysisLaboratory.LaboratoryCodeIdentifier =  labTest.AnalyzingLabID;
                this.AnalysisLaboratory.LaboratoryName = labTest.AnalyzingLabName;



                this.ReferralLaboratory = new ELRProducerLaboratoryDTO();
                this.ReferralLaboratory.LaboratoryName = labTest.ReferringLabName;
                this.ReferralLaboratory.LaboratoryCodeIdentifier = labTest.ReferringLabID;
                // The same value HHLPSSResultDetection returns for "=", an empty comparator and
                // any unrecognised comparator.
                int nilDectVal = 3710;

                switch (labTest.ResultTypeCode)
                {
                    // Numeric result types: text that parses as a decimal, such as "4.5", becomes
                    // Result 4.5; text such as "<3" fails the parse, so Result is null and the raw
                    // text goes into NoResult. decimal.TryParse uses the current culture's number
                    // format.
                    case "NM":
                    case "SN":
                    case "CWE":
                        decimal testResDecimal;
                        if (decimal.TryParse(labTest.TestResultString, out testResDecimal))
                        {
                            bldTest.Result = testResDecimal;
                        }
                        else
                        {
                            bldTest.Result = null;
                            bldTest.NoResult = IdDescriptionDTO.Create(null, labTest.TestResultString);
                        }

                        // The comparator's code comes from HHLPSSResultDetection, with the
                        // comparator text kept as the description.
                        if (labTest.ResultComparator != null)

                        {
                            bldTest.Detection = IdDescriptionDTO.Create(HHLPSSResultDetection(labTest.ResultComparator), labTest.ResultComparator);
                        }
                        else
                        {
                            bldTest.Detection = IdDescriptionDTO.Create(nilDectVal, "");

                        }
                        break;
                    case "CE":
                        // Coded results never give a number; the code and the text are kept
                        // together, so code "A" with text "B" gives "A|B".
                        bldTest.Result = null;
                        bldTest.NoResult = IdDescriptionDTO.Create(null,labTest.TestResultsCode + "|" + labTest.TestResultString);
                        bldTest.Detection = IdDescriptionDTO.Create(nilDectVal, "");
                        break;
                    case "ST":
                        // Text results give no number and leave Detection unassigned; the text is
                        // kept both as the no-result reason and as the patient note.
                        bldTest.Result = null;
                        PatientNote = labTest.TestResultString;
                        bldTest.NoResult = IdDescriptionDTO.Create(null, labTest.TestResultString);
                        break;
                    case "TX":
                        bldTest.Result = null;
                        PatientNote = labTest.TestResultString;
                        bldTest.NoResult = IdDescriptionDTO.Create(null, labTest.TestResultString);
                        break;
                    default:
                        // Any other result type leaves Result and Detection unassigned and records
                        // a fixed "No Result" text.
                        bldTest.NoResult = IdDescriptionDTO.Create(null, "No Result");
                        break;
                }

                // The same value HHLPSSSpecimenSource returns for text it does not recognise.
                int nilSpSource = 2417;

                if (labTest.TestMethod != null)
                {
                    // The specimen source is taken from labTest.TestMethod and mapped by
                    // HHLPSSSpecimenSource.
                    bldTest.SampleType = IdDescriptionDTO.Create(HHLPSSSpecimenSource(labTest.TestMethod), labTest.TestMethod);
                }
                else
                {
                    bldTest.SampleType = IdDescriptionDTO.Create(nilSpSource, "");
                }

                // An empty or null observation name is treated as "Blood" and mapped through the
                // same helper.
                if (labTest.ObservationName != null && labTest.ObservationName != "")
                {
                    bldTest.BloodSampleType = IdDescriptionDTO.Create(HHLPSSBloodSampleType(labTest.ObservationName), labTest.ObservationName);
                }
                else
                {
                    bldTest.BloodSampleType = IdDescriptionDTO.Create(HHLPSSBloodSampleType("Blood"), "Blood");
                }

                if (labTest.LabMethod != null && labTest.LabMethod != "")
                {
                    bldTest.LabMethod = IdDescriptionDTO.Create(HHLPSSLabMethod(labTest.LabMethod), labTest.LabMethod);
                }
                else
                {
                    // Id 0 is also what HHLPSSLabMethod returns for text it does not recognise.
                    bldTest.LabMethod = IdDescriptionDTO.Create(0, "0");
                }

                // Funding source and site code carry the raw code with id 0 and stay unassigned
                // when the code is null.
                if (labTest.FundingSourceCode != null)
                {
                    bldTest.FundingSource = IdDescriptionDTO.Create(0, labTest.FundingSourceCode);
                }

                if (labTest.SiteCode != null)
                {
                    bldTest.SiteCode = IdDescriptionDTO.Create(0, labTest.SiteCode);
                }

                myBloodTestList[i] = bldTest;
                i++;
            }
            return (myBloodTestList);
        }

        private ProviderNameDTO getProvider()
        {
            // Copies the provider's name, phone and code, using ProviderCode as the NPI, and the
            // organization name as the institution. As a side effect it sets provID to the
            // provider code; Provider and PatientMedicalOrganization must both be non-null.
            ProviderNameDTO newProv = new ProviderNameDTO();
            newProv.LastName = Provider.LastName;
            newProv.MiddleName = Provider.MiddleName;
            newProv.FirstName = Provider.FirstName;
            newProv.PhoneNo = Provider.PhoneNumber;
            newProv.NPI = Provider.ProviderCode;
            newProv.Institution = this.PatientMedicalOrganization.OrganizationName;
            this.provID = Provider.ProviderCode;

            return (newProv);
        }

        private RecordOrgDTO getInstitution()
        {
            // Only the organization name is carried into the institution record.
            RecordOrgDTO inst = new RecordOrgDTO();
            inst.OrgName = this.PatientMedicalOrganization.OrganizationName;
            return (inst);
        }

        private GuardianNameDTO[] getGuardians()
        {
            // Always returns a one-element array built from myGuardian, which must be set.
            GuardianNameDTO[] newGuards = new GuardianNameDTO[1];
            string myFirstName = myGuardian.FirstName;
            string myLastName = myGuardian.LastName;

            newGuards[0] = new GuardianNameDTO() { LastName = myLastName, MiddleName = myGuardian.MiddleName };

            if (myGuardian.RelationshipType != null)
            {
                // A null relationship type leaves Relationship unassigned; otherwise the text is
                // mapped by getGuardianRelationship, which falls back to Guardian.
                newGuards[0].Relationship = (int)getGuardianRelationship(myGuardian.RelationshipType);
            }

            // A missing first name is filled from the last name and a missing last name from the
            // first name, so a guardian known by one name gets it in both fields; with neither,
            // both become "MISSING".
            if (myFirstName != string.Empty && myFirstName != null)
            {
                newGuards[0].FirstName = myGuardian.FirstName;
            }
            else if (myLastName != string.Empty && myLastName != null)
            {
                newGuards[0].FirstName = myLastName;
            }
            else
            {
                newGuards[0].FirstName = "MISSING";
            }

            if (myLastName != string.Empty && myLastName != null)
            {
                newGuards[0].LastName = myLastName;
            }
            else if (myFirstName != string.Empty && myFirstName != null)
            {
                newGuards[0].LastName = myFirstName;
            }
            else
            {
                newGuards[0].LastName = "MISSING";
            }

            // With both parts null the phone is a single space, which is shorter than 7
            // characters.
            newGuards[0].Phone = myGuardian.AreaCode + " " + myGuardian.PhoneNumber;

            // A guardian with no name and a phone text under 7 characters, spaces included, is
            // left with empty names rather than "MISSING".
            if (newGuards[0].LastName == "MISSING" && newGuards[0].FirstName == "MISSING" && newGuards[0].Phone.Length < 7)
            {
                newGuards[0].FirstName = string.Empty;
                newGuards[0].LastName = string.Empty;
            }

            if (newGuards[0].Phone != null && newGuards[0].Phone.Replace(" ", "") != string.Empty)
            {
                // Only digits are kept and at most 10 are used, so area "555" and number
                // "123-4567" give "555 123-4567", then "5551234567", then "555-123-4567". Text
                // containing non-space characters but no digits leaves an empty string, which
                // Convert.ToInt64 rejects with FormatException.
                var PhNum = Regex.Replace(newGuards[0].Phone, @"[^\d]", string.Empty);

                if (PhNum.Length > 10)
                {
                    PhNum = PhNum.Substring(0, 10);
                }
                newGuards[0].Phone = String.Format("{0:###-###-####}", System.Convert.ToInt64(PhNum));
            }
            return (newGuards);
        }


        private IList<IdDescriptionDTO> getRaceList()
        {

            // Each race's display value is preferred, and RaceDescription() is used when it is
            // null; the id always comes from HHLPSSVocabValue(). A null RaceList gives an empty
            // list, which BuildHHLPSSPatient replaces with Unknown.
            if (this.RaceList != null)
            {
                IList<IdDescriptionDTO> RaceIdVal = new List<IdDescriptionDTO>(this.RaceList.Length);
                foreach (ELRPatientRaceDTO race in RaceList)
                {
                    if (race.DisplayValue == null)
                    {
                        RaceIdVal.Add(IdDescriptionDTO.Create(race.HHLPSSVocabValue(), race.RaceDescription()));
                    }
                    else
                    {
                        RaceIdVal.Add(IdDescriptionDTO.Create(race.HHLPSSVocabValue(), race.DisplayValue));
                    }
                }
                return RaceIdVal;
            }
            else
            {
                return new List<IdDescriptionDTO>();
            }
        }

        private IdDescriptionDTO getGender()
        {
            int femId = 2484;
            int maleId = 2485;
            int unkId = 2486;

            // Null, empty and any value other than the whole words female or male, in any letter
            // case, give the unknown id 2486.
            if (this.myGender != null && this.myGender != string.Empty)
            {
                switch (this.myGender.ToUpper())
                {
                    case "FEMALE":
                        return IdDescriptionDTO.Create(femId, "Female");
                    case "MALE":
                        return IdDescriptionDTO.Create(maleId, "Male");
                    default:
                        return IdDescriptionDTO.Create(unkId, "Unknown");

                }
            }
            return IdDescriptionDTO.Create(unkId, "Unknown");
        }


        #region UtilityMethods

        /// <summary>
        /// Searches knownLabs in order and returns the first lab matching the analysing laboratory;
        /// ids and names are trimmed and compared ignoring case. For each lab the exact id and name
        /// comparisons run first, then, if allowed, id against name and name against id, with
        /// fieldsSwapped set true. Because all four tests run per lab, an earlier lab matching only
        /// by swapped fields wins over a later exact match.
        /// </summary>
        public static LabDTO FindMatchingLab(ELRPatient ep, IList<LabDTO> knownLabs, bool allowForSwappedFields, out bool fieldsSwapped)
        {
            // With no analysing laboratory, which getHHLPSSBloodTestList supplies, there is
            // nothing to compare, so no lab is returned.
            if (ep.AnalysisLaboratory == null)
            {
                fieldsSwapped = false;
                return (null);
            }

            var analysisLabId = ep.AnalysisLaboratory.LaboratoryCodeIdentifier?.Trim();
            var analysisLabName = ep.AnalysisLaboratory.LaboratoryName?.Trim();

            foreach (var lab in knownLabs)
            {
                var knownLabId = lab.CLIANo?.Trim();
                var knownLabName = lab.LabName?.Trim();

                // look for exact match first
                if (knownLabId != null && string.Equals(knownLabId, analysisLabId, StringComparison.OrdinalIgnoreCase))
                {
                    fieldsSwapped = false;
                    return (lab);
                }

                if (knownLabName != null && string.Equals(knownLabName, analysisLabName, StringComparison.OrdinalIgnoreCase))
                {
                    fieldsSwapped = false;
                    return (lab);
                }

                if (!allowForSwappedFields) continue;

                // do a fuzzy match, swapping fields
                if (knownLabId != null && string.Equals(knownLabId, analysisLabName, StringComparison.OrdinalIgnoreCase))
                {
                    fieldsSwapped = true;
                    return (lab);
                }

                if (knownLabName != null && string.Equals(knownLabName, analysisLabId, StringComparison.OrdinalIgnoreCase))
                {
                    fieldsSwapped = true;
                    return (lab);
                }
            }

            fieldsSwapped = false;
            return (null);
        }


        // Returns the PersonRelationshipType for the relationship type string
        public static PersonRelationshipType getGuardianRelationship(string elrcodeval)
        {
            // Upper-cases, trims and removes all spaces before matching, so "Foster Mother"
            // becomes "FOSTERMOTHER"; text that matches no case, such as "Stepfather", maps to
            // Guardian. The argument must not be null, which getGuardians checks before calling.
            switch (elrcodeval.ToUpper().Trim().Replace(" ", ""))
            {
                case "ADOPTEDFATHER":
                    return PersonRelationshipType.AdoptedFather;
                case "ADOPTEDMOTHER":
                    return PersonRelationshipType.AdoptedMother;
                case "AUNT":
                    return PersonRelationshipType.Aunt;
                case "BROTHER":
                    return PersonRelationshipType.Brother;
                case "BROTHERTWIN":
                    return PersonRelationshipType.BrotherTwin;
                case "COUSIN":
                    return PersonRelationshipType.Cousin;
                case "DAUGHTER":
                    return PersonRelationshipType.Daughter;
                case "FATHER":
                    return PersonRelationshipType.Father;
                case "FOSTERFATHER":
                    return PersonRelationshipType.FosterFather;
                case "FOSTERMOTHER":
                    return PersonRelationshipType.FosterMother;
                case "GUARDIAN":
                    return PersonRelationshipType.Guardian;
                case "GRANDFATHERMATERNAL":
                    return PersonRelationshipType.GrandFatherMaternal;
                case "GRANDFATHERPATERNAL":
                    return PersonRelationshipType.GrandFatherPaternal;
                case "GRANDMOTHERMATERNAL":
                    return PersonRelationshipType.GrandMotherMaternal;
                case "GRANDMOTHERPATERNAL":
                    return PersonRelationshipType.GrandMotherPaternal;
                case "MOTHER":
                    return PersonRelationshipType.Mother;
                case "NEIGHBOR":
                    return PersonRelationshipType.Neighbor;
                case "NEXTOFKIN":
                    return PersonRelationshipType.NextofKin;
                case "OTHERFAMILIALRELATION":
                    return PersonRelationshipType.OtherFamilialRelation;
                case "OTHERMATERNALRELATION":
                    return PersonRelationshipType.OtherMaternalRelation;
                case "OTHERNONFAMILIALRELATION":
                    return PersonRelationshipType.OtherNonfamilialRelation;
                case "OTHERPATERNALRELATION":
                    return PersonRelationshipType.OtherPaternalRelation;
                case "OTHER":
                    return PersonRelationshipType.Other;
                case "SISTER":
                    return PersonRelationshipType.Sister;
                case "SISTERTWIN":
                    return PersonRelationshipType.SisterTwin;
                case "SOCIALWORKERSTATEPERSONNEL":
                    return PersonRelationshipType.SocialWorkerStatePersonnel;
                case "SON":
                    return PersonRelationshipType.Son;
                case "UNCLE":
                    return PersonRelationshipType.Uncle;
                default:
                    return PersonRelationshipType.Guardian;
            }
        }

        /// <summary>
        /// Returns the blood sample type - zinc or blood.
        /// </summary>
        /// <param name="elrcodeval">The observation name of the patient's blood lead test.</param>
        /// <returns>Zinc or Blood, depending on what type of test was conducted. Blood is returned as the default.</returns>
        public static int HHLPSSBloodSampleType(string elrcodeval)
        {
            // The tests are applied in order. A zinc term first sets the text to "zinc", so text
            // that also names lead or blood still maps to the zinc code.
            if (elrcodeval.ToUpper().Trim().Contains("ZPP") || elrcodeval.ToUpper().Trim().Contains("ZINC")
                || elrcodeval.ToUpper().Trim().Contains("PROTOPORPHYRIN") || elrcodeval.ToUpper().Trim().Contains("PROTOPOPHYRIN"))
            {
                elrcodeval = "zinc";
            }
            if (elrcodeval.ToUpper().Trim().Contains("LEAD") || elrcodeval.ToUpper().Trim().Contains("BLOOD"))
            {
                elrcodeval = "blood";
            }
            // After the keyword steps, the exact names EPP and HEMATOCRIT are shortened to the
            // switch keys.
            if (elrcodeval.ToUpper().Trim() == "EPP") { elrcodeval = "ep"; }
            if (elrcodeval.ToUpper().Trim() == "HEMATOCRIT") { elrcodeval = "hemat"; }
            // Spaces are removed before matching, so "Total Iron Binding Capacity" gives 2277,
            // "Zinc Protoporphyrin" is first reduced to "zinc" and gives 3938, and any text that
            // matches no case gives the blood code 2269. A null argument would throw, so callers
            // pass a non-empty name.
            switch (elrcodeval.ToUpper().Trim().Replace(" ", ""))
            {
                case "ZINCPROTOPOPHYRIN":
                case "ZINC":
                    return 3938;
                case "BLOOD":
                    return 2269;
                case "BLDPBFALSEPOSITIVE":
                    return 2275;
                case "CLERICALERROR":
                    return 3705;
                case "EP":
                    return 2270;
                case "FERRITIN":
                    return 2272;
                case "HEMAT":
                    return 2273;
                case "HEMOGLOBIN":
                    return 2274;
                case "NOTESTPERFORMED":
                    return 3939;
                case "TOTALIRON":
                    return 2276;
                case "TOTALIRONBINDINGCAPACITY":
                    return 2277;
                default:
                    return 2269;
            }
        }

        public static int HHLPSSLabMethod(string elrcodeval)
        {
            // Keyword groups are tested in order and the first match decides: text naming plasma
            // or spectrometry becomes ICPMS (1) before the graphite checks run, and "Anodic
            // stripping voltammetry" becomes ASV (3). "UNK" and "OTHER" must be the whole text,
            // without surrounding spaces, to map to 9.
            if (elrcodeval.ToUpper().Trim().Contains("PLASMA") || elrcodeval.ToUpper().Trim().Contains("SPECTROMETRY") || elrcodeval.ToUpper().Trim().Contains("ICP-MS"))
            {
                elrcodeval = "ICPMS";
            }
            else if (elrcodeval.ToUpper().Trim().Contains("GRAPHITE") || elrcodeval.ToUpper().Trim().Contains("ELECTROTHERMAL") || elrcodeval.ToUpper().Trim().Contains("GFAAS") || elrcodeval.ToUpper().Trim().Contains("ETAAS"))
            {
                elrcodeval = "GFAAS";
            }
            else if (elrcodeval.ToUpper().Trim().Contains("ANODIC") || elrcodeval.ToUpper().Trim().Contains("VOLTAMMETRY") || elrcodeval.ToUpper().Trim().Contains("ASV") || elrcodeval.ToUpper().Trim().Contains("LEADCARE"))
            {
                elrcodeval = "ASV";
            }
            else if (elrcodeval.ToUpper() == "UNK" || elrcodeval.ToUpper() == "OTHER")
            {
                elrcodeval = "UNKNOWN";
            }
            // Text that fell through the keyword tests can still match after spaces are removed,
            // so "GF AAS" gives 2; anything else gives 0.
            switch (elrcodeval.ToUpper().Trim().Replace(" ", ""))
            {
                case "ICPMS":
                    return 1;
                case "GFAAS":
                    return 2;
                case "ASV":
                    return 3;
                case "UNKNOWN":
                    return 9;
                default:
                    return 0;
            }
        }

        public static int HHLPSSResultDetection(string elrcodeval)
        {
            // Only a bare ">" or "<" get their own codes; "=", an empty string and compound
            // comparators such as ">=" all give 3710. The argument must not be null.
            switch (elrcodeval.ToUpper())
            {
                case ">":
                    return 2944;
                case "<":
                    return 2943;
                case "=":
                case "":
                    return 3710;
                default:
                    return 3710;
            }
        }

        public static int HHLPSSSpecimenSource(string elrcodeval)
        {
            // Accepts a short code, a long name or a single word for each source, matched on the
            // upper-cased text without trimming, so "Blood Venous" gives 2268 while " BLDV" with a
            // leading space falls to the default 2417.
            switch (elrcodeval.ToUpper())
            {
                case "BLDV":
                case "BLOOD VENOUS":
                case "VENOUS":
                    return 2268;
                case "BLDC":
                case "BLOOD CAPILLARY":
                case "CAPILLARY":
                    return 2267;
                case "BLDA":
                case "BLOOD ARTERIAL":
                case "ARTERIAL":
                    return 2266;
                case "ORH":
                case "OTHER":
                    return 2418;
                case "CBLD":
                case "CORD":
                    return 2265;
                case "FILTER":
                case "FLT":
                    return 2999;
                default:
                    return 2417;
            }
        }

    }
    #endregion
}
