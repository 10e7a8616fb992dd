/*
 * Converts an HL7 v2.3.1 ORU^R01 lab-result message, read through NHapi's object model, into an
 * ELRPatient with its lab tests, addresses, names, races, ethnic groups, phones, provider,
 * guardian and ordering facility. getPatient is the entry point. It reads PID fields from the
 * first PATIENT_RESULT and uses RequiredDataValidator to decide between a value and a fallback.
 * For required fields a failed check records a validation error and clears requiredElements. It
 * then calls the set* helpers, each of which fills one part of the same patient passed by ref.
 * Call order matters: tests copy the patient's myID, and GetPatientNote runs last, replacing any
 * note written while decoding results.
 */
using System;
using System.Collections.Generic;
using NHapi.Base.Model;
using NHapi.Model.V231.Datatype;
using NHapi.Model.V231.Group;
using NHapi.Model.V231.Message;
using NHapi.Model.V231.Segment;
using Hl7Ver = NHapi.Model.V231;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO;
using ELRParseLogic = DALRIVIK.Lead.HHLPSS.ELRParseLogic;
using DALRIVIK.Lead.HHLPSS.Entity;
using DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator.DTOValidators;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects;
namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities
{
    public static class HHLPSS_V231_Parser
    {
        /// <summary>
        /// Copied unchanged into every patient's RoleCode by getPatient.
        /// </summary>
        private const string patientRoleCode = "2126";
        /// <summary>
        /// Written into ResultComparator when an SN result carries its number in the comparator
        /// component instead of Num1.
        /// </summary>
        private const string resultTypeEqualsTo = "^";

        /// <summary>
        /// Builds one LabTestDTO per PATIENT_RESULT repetition, pairing the first OBR and first OBX
        /// of that repetition's order observation. Any further orders or observations in a
        /// repetition are not read. It replaces p.myBloodLeadTests and copies p.myID into each
        /// test, so it must run after the patient ID has been resolved.
        /// </summary>
        public static void setBloodLeadTest(ORU_R01 oru, ref ELRPatient p)
        {

            // Both segment arrays and the result array share this size, so index j lines up a test
            // with its OBR and OBX; with zero repetitions nothing is produced.
            int numResults = oru.PATIENT_RESULTRepetitionsUsed;
            p.myBloodLeadTests = new LabTestDTO[numResults];

            OBR[] obrSeg = new OBR[numResults];
            OBX[] obxSeg = new OBX[numResults];

            // A first pass collects the segments so the second loop can walk obxSeg and index
            // obrSeg with the same counter.
            for (int i = 0; i < oru.PATIENT_RESULTRepetitionsUsed; i++)
            {
                obxSeg[i] = oru.GetPATIENT_RESULT(i).GetORDER_OBSERVATION().GetOBSERVATION().OBX;

                if (obxSeg[i].ValueType.Value == null)
                    obxSeg[i] = oru.GetPATIENT_RESULT(i).GetORDER_OBSERVATION().GetOBSERVATION().OBX;

                // obrSeg[i] comes from the same repetition as obxSeg[i], which keeps order data
                // and observation data paired.
                obrSeg[i] = oru.GetPATIENT_RESULT(i).GetORDER_OBSERVATION().OBR;


            }

            int j = 0;
            foreach (OBX obx in obxSeg)
            {
                // Then fill the test object
                p.myBloodLeadTests[j] = new LabTestDTO();

                // Links the test to its patient through the ID that getPatient set before calling
                // this method.
                p.myBloodLeadTests[j].myPatient = p.myID;

                // OBR
                RequiredDataValidator ot = new RequiredDataValidator(
                    ELRParseLogic.DataFieldValidator.ValidationDataType.DataDate);
                // The tiered date prefers OBR-7. OBX-14 is the fallback, and a validation error is
                // recorded when both are missing, or when a date that is read is malformed.
                try
                {
                    // OBR-7 wins whenever valid. The MinValue check lets OBX-14 fill TieredDate
                    // only while nothing has been set.
                    if (ot.isValid(obrSeg[j].ObservationDateTime.TimeOfAnEvent.GetAsDate()))
                    {
                        p.myBloodLeadTests[j].TieredDate = obrSeg[j].ObservationDateTime.TimeOfAnEvent.GetAsDate();
                    }
                    else if (p.myBloodLeadTests[j].TieredDate == DateTime.MinValue &&
                        ot.isValid(obx.DateTimeOfTheObservation.TimeOfAnEvent.GetAsDate()))
                    {
                        // Get from OBX-14 instead
                        p.myBloodLeadTests[j].TieredDate = obx.DateTimeOfTheObservation.TimeOfAnEvent.GetAsDate();

                    }
                    else
                    {
                        p.myBloodLeadTests[j].addValidationError("*Observation Time", "Missing Required Data Element");
                    }

                    // AnalysisDate is read from OBX-14 regardless of which source supplied
                    // TieredDate, so with both dates present TieredDate is OBR-7 and AnalysisDate
                    // is OBX-14.
                    if (ot.isValid(obx.DateTimeOfTheObservation.TimeOfAnEvent.GetAsDate()))
                    {
                        p.myBloodLeadTests[j].AnalysisDate = obx.DateTimeOfTheObservation.TimeOfAnEvent.GetAsDate();
                    }
                }
                catch (NHapi.Base.HL7Exception)
                {
                    // A malformed date throws out of the try block, so any date reads after the
                    // failing one are skipped; for example, a bad OBR-7 leaves both TieredDate and
                    // AnalysisDate unset.
                    p.myBloodLeadTests[j].addValidationError("*Observation Time", "Missing Required Data Element");
                }

                // TestMethod comes from OBR-15: identifier first, then text, then alternate text,
                // then the free-text component's extra components. If none has a value, TestMethod
                // is left unset.
                if (obrSeg[j].SpecimenSource.SpecimenSourceNameOrCode != null)
                {
                    if (!string.IsNullOrEmpty(obrSeg[j].SpecimenSource.SpecimenSourceNameOrCode.Identifier.Value))
                    {
                        p.myBloodLeadTests[j].TestMethod = obrSeg[j].SpecimenSource.SpecimenSourceNameOrCode.Identifier.Value;
                    }
                    else if (!string.IsNullOrEmpty(obrSeg[j].SpecimenSource.SpecimenSourceNameOrCode.Text.Value))
                    {
                        p.myBloodLeadTests[j].TestMethod = obrSeg[j].SpecimenSource.SpecimenSourceNameOrCode.Text.Value;
                    }
                    else if (!string.IsNullOrEmpty(obrSeg[j].SpecimenSource.SpecimenSourceNameOrCode.AlternateText.Value))
                    {
                        p.myBloodLeadTests[j].TestMethod = obrSeg[j].SpecimenSource.SpecimenSourceNameOrCode.AlternateText.Value;
                    }
                    else if (obrSeg[j].SpecimenSource.Freetext.ExtraComponents.NumComponents() > 0)
                    {
                        // Scanning starts at extra component 1, so component 0 is never used. The
                        // first value that is not "UNKNOWN" (in any case) is stored in uppercase.
                        // For example, components "a", "unknown", "Venous" give "VENOUS".
                        for (int l = 1; l < obrSeg[j].SpecimenSource.Freetext.ExtraComponents.NumComponents(); l++)
                        {
                            Varies t = obrSeg[j].SpecimenSource.Freetext.ExtraComponents.GetComponent(l);
                            if (t.Data.ToString() != null && t.Data.ToString().ToUpper() != "UNKNOWN")
                            {
                                p.myBloodLeadTests[j].TestMethod = t.Data.ToString().ToUpper();
                                break;
                            }
                        }

                    }
                }
                // The identifier comes from OBR-4 on the order, while the display name comes from
                // OBX-3 text on the observation.
                p.myBloodLeadTests[j].ObservationIdentifier = obrSeg[j].ProcedureCode.Identifier.Value;
                p.myBloodLeadTests[j].ObservationName = obx.ObservationIdentifier.Text.Value;

                // LabMethod uses the first OBX-17 repetition, preferring text over identifier, and
                // falls back to an empty string rather than null.
                if (!string.IsNullOrEmpty(obx.GetObservationMethod(0).Text.Value))
                {
                    p.myBloodLeadTests[j].LabMethod =
                        obx.GetObservationMethod(0).Text.Value;
                }
                else if (!string.IsNullOrEmpty(obx.GetObservationMethod(0).Identifier.Value))
                {
                    p.myBloodLeadTests[j].LabMethod =
                        obx.GetObservationMethod(0).Identifier.Value;
                }
                else
                {
                    p.myBloodLeadTests[j].LabMethod = "";
                }

                // The test ID is OBR-3's entity identifier; when that component is null, myID
                // keeps whatever the new DTO holds.
                if (obrSeg[j].FillerOrderNumber != null &&
                    obrSeg[j].FillerOrderNumber.EntityIdentifier != null)
                {
                    p.myBloodLeadTests[j].myID = obrSeg[j].FillerOrderNumber.EntityIdentifier.Value;
                }

                // This OBX-15 value is provisional and is overwritten below by the collector ID or
                // by the assigning facility ID.
                p.myBloodLeadTests[j].ReferringLabID = obx.ProducerSID.Text.Value;

                // Every test uses the first PID-3 identifier of the first PATIENT_RESULT, whatever
                // repetition j came from.
                CX patient_ID = oru.GetPATIENT_RESULT().PATIENT.PID.GetPatientIdentifierList(0);
                XCN[] collector = obrSeg[j].GetCollectorIdentifier();
                // The first OBR-10 collector supplies both the referring lab name and ID.
                if (collector.Length > 0)
                {
                    p.myBloodLeadTests[j].ReferringLabName = collector[0].FamilyLastName.FamilyName.Value;
                    p.myBloodLeadTests[j].ReferringLabID = collector[0].IDNumber.Value;
                }

                // When no collector family name was found, name and ID are replaced together from
                // PID-3's assigning facility. A collector ID without a collector name is therefore
                // discarded.
                if (string.IsNullOrEmpty(p.myBloodLeadTests[j].ReferringLabName))
                {
                    p.myBloodLeadTests[j].ReferringLabName = patient_ID.AssigningFacility.NamespaceID.Value;
                    p.myBloodLeadTests[j].ReferringLabID = patient_ID.AssigningFacility.UniversalID.Value;
                }

                // The analyzing lab is OBX-15; LaboratoryCode repeats its identifier.
                p.myBloodLeadTests[j].AnalyzingLabName = obx.ProducerSID.Text.Value;
                p.myBloodLeadTests[j].AnalyzingLabID = obx.ProducerSID.Identifier.Value;


                p.myBloodLeadTests[j].LaboratoryCode = obx.ProducerSID.Identifier.Value;

                // Only the first OBX-5 repetition is decoded.
                Varies result = obx.GetObservationValue(0);

                p.myBloodLeadTests[j].ResultTypeCode = obx.ValueType.Value;

                // Decoding depends on OBX-2. Value types other than SN, CE, TX and ST leave the
                // result fields untouched, which leads to the missing-result error below if both
                // stay empty.
                switch (p.myBloodLeadTests[j].ResultTypeCode)
                {
                    case "SN":
                        SN sn = (Hl7Ver.Datatype.SN)result.Data;
                        p.myBloodLeadTests[j].TestResultString = sn.Num1.Value;

                        p.myBloodLeadTests[j].ResultComparator = sn.Comparator.Value;
                        p.myBloodLeadTests[j].TestUnits = obx.Units.Identifier.Value;

                        float number;
                        // Handles an SN whose number sits in the comparator slot. Comparator "5"
                        // with Num1 null becomes result "5" and comparator "^". Comparator "<"
                        // with Num1 "3" is left as is, because "<" does not parse.
                        bool success = float.TryParse(p.myBloodLeadTests[j].ResultComparator, out number);
                        if (success && (p.myBloodLeadTests[j].TestResultString == null))
                        {
                            p.myBloodLeadTests[j].TestResultString = p.myBloodLeadTests[j].ResultComparator;
                            p.myBloodLeadTests[j].ResultComparator = resultTypeEqualsTo;
                        }

                        break;
                    case "CE":
                        CE ce = (Hl7Ver.Datatype.CE)result.Data;

                        // These checks run in sequence, so a non-null alternate identifier
                        // replaces the identifier and a non-null alternate text replaces the text.
                        if (ce.Identifier.Value != null)
                        {
                            p.myBloodLeadTests[j].TestResultsCode = ce.Identifier.Value;

                        }
                        if (ce.Text.Value != null)
                        {
                            p.myBloodLeadTests[j].TestResultString = ce.Text.Value;

                        }
                        if (ce.AlternateIdentifier.Value != null)
                        {
                            p.myBloodLeadTests[j].TestResultsCode = ce.AlternateIdentifier.Value;

                        }
                        if (ce.AlternateText.Value != null)
                        {
                            p.myBloodLeadTests[j].TestResultString = ce.AlternateText.Value;

                        }

                        // With no code found, the coding-system names fill in, and the alternate
                        // system name wins when both are non-null.
                        if (p.myBloodLeadTests[j].TestResultsCode == string.Empty || p.myBloodLeadTests[j].TestResultsCode == null)
                        {
                            if (ce.NameOfCodingSystem.Value != null)
                            {
                                p.myBloodLeadTests[j].TestResultsCode = ce.NameOfCodingSystem.Value;
                            }
                            if (ce.NameOfAlternateCodingSystem.Value != null)
                            {
                                p.myBloodLeadTests[j].TestResultsCode = ce.NameOfAlternateCodingSystem.Value;
                            }
                        }

                        // The same fallback to coding-system names applies to the result string,
                        // independently of the code fallback above.
                        if (p.myBloodLeadTests[j].TestResultString == string.Empty
                            || p.myBloodLeadTests[j].TestResultString == null)
                        {
                            if (ce.NameOfCodingSystem.Value != null)
                            {
                                p.myBloodLeadTests[j].TestResultString = ce.NameOfCodingSystem.Value;
                            }
                            if (ce.NameOfAlternateCodingSystem.Value != null)
                            {
                                p.myBloodLeadTests[j].TestResultString = ce.NameOfAlternateCodingSystem.Value;
                            }
                        }

                        break;

                    case "TX":
                        TX txt = (Hl7Ver.Datatype.TX)result.Data;
                        // The note written here for TX and ST results is later replaced in
                        // getPatient by GetPatientNote.
                        p.PatientNote = txt.Value;
                        p.myBloodLeadTests[j].TestResultString = txt.Value;
                        break;
                    case "ST":
                        ST str = (Hl7Ver.Datatype.ST)result.Data;
                        p.PatientNote = str.Value;
                        p.myBloodLeadTests[j].TestResultString = str.Value;
                        break;

                }

                // The four branches together mean both the result string and the code are null or
                // empty, in any mix.
                if ((p.myBloodLeadTests[j].TestResultString == string.Empty && p.myBloodLeadTests[j].TestResultsCode == string.Empty)
                        || ((p.myBloodLeadTests[j].TestResultString == null && p.myBloodLeadTests[j].TestResultsCode == null)
                        || ((p.myBloodLeadTests[j].TestResultString == string.Empty && p.myBloodLeadTests[j].TestResultsCode == null)
                        || ((p.myBloodLeadTests[j].TestResultString == null && p.myBloodLeadTests[j].TestResultsCode == string.Empty)))))
                {
                    p.myBloodLeadTests[j].addValidationError("*Test Result", "Missing Required Data Element");
                }

                // The validator's verdict is stored after any validation errors above have been
                // added to the test.
                p.myBloodLeadTests[j].requiredElements = LabTestDTOValidator.CheckFieldRequirements(p.myBloodLeadTests[j]);
                j++;
            }
        }

        /// <summary>
        /// Maps the first PATIENT_RESULT's PID segment onto a new patient, then delegates the
        /// remaining parts to helpers. Last name, first name and birth date are required: a failed
        /// check adds an error and sets requiredElements to false. Other fields fall back to an
        /// empty string or are copied as they are. It is the only caller shown that sets myID
        /// before setBloodLeadTest.
        /// </summary>
        public static ELRPatient getPatient(ORU_R01 oru)
        {
            ELRPatient p = new ELRPatient();
            RequiredDataValidator rdVal = new RequiredDataValidator();

            if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.GetPatientName(0).FamilyLastName.FamilyName.Value))
            {
                p.myLastname = oru.GetPATIENT_RESULT().PATIENT.PID.GetPatientName(0).FamilyLastName.FamilyName.Value;

                // The full name list is built only when the first name repetition has a valid last
                // name.
                p.myNames = getPatientNames(oru.GetPATIENT_RESULT().PATIENT.PID);
            }
            else
            {
                p.addValidationError("LastName", rdVal.ValidationError);
                p.requiredElements = false;
            }

            if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.GetPatientName(0).GivenName.Value))
            {
                p.myFirstname = oru.GetPATIENT_RESULT().PATIENT.PID.GetPatientName(0).GivenName.Value;
            }
            else
            {
                p.addValidationError("FirstName", rdVal.ValidationError);
                p.requiredElements = false;
            }

            // Middle name is copied without validation and may be null.
            p.myMiddlename = oru.GetPATIENT_RESULT().PATIENT.PID.GetPatientName(0).MiddleInitialOrName.Value;

            // Patient Identification
            RequiredDataValidator dtchk = new RequiredDataValidator(
                    ELRParseLogic.DataFieldValidator.ValidationDataType.DataDate);
            // A malformed birth date makes GetAsDate throw HL7Exception; nothing here catches it,
            // so it reaches the caller.
            if (dtchk.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.DateTimeOfBirth.TimeOfAnEvent.GetAsDate()))
            {
                p.myBdate = oru.GetPATIENT_RESULT().PATIENT.PID.DateTimeOfBirth.TimeOfAnEvent.GetAsDate();
            }
            else
            {
                p.addValidationError("*DateofBirth", dtchk.ValidationError);
                p.requiredElements = false;
            }

            //Local
            if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.PatientID.ID.Value))
            {
                // PID-2 gives the first candidate for myID. A PID-3 entry with a local-type code
                // below replaces it.
                p.myID = oru.GetPATIENT_RESULT().PATIENT.PID.PatientID.ID.Value;
            }
            else
            {
                p.myID = "";
            }

            CX[] patientIdentifiers = oru.GetPATIENT_RESULT().PATIENT.PID.GetPatientIdentifierList();
            // PID-3 entries are matched case-insensitively on their type code. A later entry of
            // the same type overwrites an earlier one, and entries with unmatched codes are
            // ignored.
            foreach (CX patientIdentifier in patientIdentifiers)
            {
                if (rdVal.isValid(patientIdentifier.IdentifierTypeCode.Value))
                {
                    switch (patientIdentifier.IdentifierTypeCode.Value.ToUpper())
                    {
                        //Medicaid
                        case "MA":
                        case "MEDICAID":
                            p.MedicaidNumber = patientIdentifier.ID.Value;
                            break;
                        case "LR":
                        case "PT":
                        case "PI":
                        case "LOCAL":
                            p.myID = patientIdentifier.ID.Value;
                            break;
                        //MR
                        case "MR":
                        case "MRN":
                            p.MedicalRecordNumber = patientIdentifier.ID.Value;
                            break;
                        //SS
                        case "SS":
                        case "SSN":
                            p.SocialSecurityNumber = patientIdentifier.ID.Value;
                            break;
                    }
                }
            }

            // PID-18 Patient account number (CX) 00061
            if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.PatientAccountNumber.ID.Value)
                || rdVal.isValid(p.MedicaidNumber) || rdVal.isValid(p.myID))
            {
                // When PID-18, the Medicaid number or myID passes validation, a non-null PID-18
                // replaces MedicaidNumber, even one taken from PID-3. When none passes,
                // MedicaidNumber becomes an empty string.
                if (oru.GetPATIENT_RESULT().PATIENT.PID.PatientAccountNumber.ID.Value != null)
                {
                    p.MedicaidNumber = oru.GetPATIENT_RESULT().PATIENT.PID.PatientAccountNumber.ID.Value;
                }
            }
            else
            {
                p.MedicaidNumber = "";
            }

            // PID-4 overwrites the medical record number from PID-3. Without either the number is
            // empty.
            if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.GetAlternatePatientIDPID(0).ID.Value))
            {
                p.MedicalRecordNumber = oru.GetPATIENT_RESULT().PATIENT.PID.GetAlternatePatientIDPID(0).ID.Value;
            }
            else if (!rdVal.isValid(p.MedicalRecordNumber))
            {
                p.MedicalRecordNumber = "";
            }

            // Gender is mapped only after validation, because HHLPSSGender calls ToUpper on its
            // argument.
            if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.Sex.Value))
            {
                p.myGender = HHLPSSGender(oru.GetPATIENT_RESULT().PATIENT.PID.Sex.Value);
            }
            else
            {
                p.myGender = "";
            }

            p.LanguageSpoken = oru.GetPATIENT_RESULT().PATIENT.PID.PrimaryLanguage.Identifier.Value;

            // DeceasedDate is read only when PID-30 is non-empty; a malformed date throws to the
            // caller.
            p.DeceasedIndicator = oru.GetPATIENT_RESULT().PATIENT.PID.PatientDeathIndicator.Value;
            if (!string.IsNullOrEmpty(oru.GetPATIENT_RESULT().PATIENT.PID.PatientDeathIndicator.Value))
            {
                p.DeceasedDate = oru.GetPATIENT_RESULT().PATIENT.PID.PatientDeathDateAndTime.TimeOfAnEvent.GetAsDate();
            }

            // EducationLevel is taken from the degree component of the first patient name.
            p.EducationLevel = oru.GetPATIENT_RESULT().PATIENT.PID.GetPatientName(0).DegreeEgMD.Value;

            // Email, area code and number come from the first PID-13 repetition;
            // getPatientPhoneNumbers below collects every repetition.
            p.EmailAddress = oru.GetPATIENT_RESULT().PATIENT.PID.GetPhoneNumberHome(0).EmailAddress.Value;
            p.myAreaCode = oru.GetPATIENT_RESULT().PATIENT.PID.GetPhoneNumberHome(0).AreaCityCode.Value;
            p.myPhoneNumber = oru.GetPATIENT_RESULT().PATIENT.PID.GetPhoneNumberHome(0).PhoneNumber.Value;

            // Ethnicity and race both prefer the text component of the first repetition over the
            // identifier, and fall back to an empty string.
            if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.GetEthnicGroup(0).Text.Value))
            {
                p.EthnicityCode = oru.GetPATIENT_RESULT().PATIENT.PID.GetEthnicGroup(0).Text.Value;
            }
            else if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.GetEthnicGroup(0).Identifier.Value))
            {
                p.EthnicityCode = oru.GetPATIENT_RESULT().PATIENT.PID.GetEthnicGroup(0).Identifier.Value;
            }
            else
            {
                p.EthnicityCode = "";
            }

            if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.GetRace(0).Text.Value))
            {
                p.RaceCode = oru.GetPATIENT_RESULT().PATIENT.PID.GetRace(0).Text.Value;
            }
            else if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.GetRace(0).Identifier.Value))
            {
                p.RaceCode = oru.GetPATIENT_RESULT().PATIENT.PID.GetRace(0).Identifier.Value;
            }
            else
            {
                p.RaceCode = "";
            }

            p.MultipleBirthIndicator = oru.GetPATIENT_RESULT().PATIENT.PID.MultipleBirthIndicator.Value;
            // Birth order is read only when the multiple-birth indicator is non-empty.
            if (!string.IsNullOrEmpty(oru.GetPATIENT_RESULT().PATIENT.PID.MultipleBirthIndicator.Value))
            {
                p.MultiBirthOrder = oru.GetPATIENT_RESULT().PATIENT.PID.BirthOrder.Value;
            }

            p.NamePrefix = oru.GetPATIENT_RESULT().PATIENT.PID.GetPatientName(0).PrefixEgDR.Value;
            p.NameSuffix = oru.GetPATIENT_RESULT().PATIENT.PID.GetPatientName(0).SuffixEgJRorIII.Value;

            // PID-19 overwrites any SSN taken from PID-3. Without either the SSN is empty.
            if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.SSNNumberPatient.Value))
            {
                p.SocialSecurityNumber = oru.GetPATIENT_RESULT().PATIENT.PID.SSNNumberPatient.Value;
            }
            else if (!rdVal.isValid(p.SocialSecurityNumber))
            {
                p.SocialSecurityNumber = "";
            }

            p.RoleCode = patientRoleCode;

            if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.Religion.Text.Value))
            {
                p.ReligiousAffiliation = oru.GetPATIENT_RESULT().PATIENT.PID.Religion.Text.Value;
            }
            else
            {
                p.ReligiousAffiliation = "";
            }

            // PID-20
            if (rdVal.isValid(oru.GetPATIENT_RESULT().PATIENT.PID.DriverSLicenseNumberPatient.DriverSLicenseNumber.Value))
            {
                // StateIdentifier is filled from the license number component of PID-20.
                p.StateIdentifier = oru.GetPATIENT_RESULT().PATIENT.PID.DriverSLicenseNumberPatient.DriverSLicenseNumber.Value;
            }
            else
            {
                p.StateIdentifier = "";
            }

            // The helpers run after myID is final, because setBloodLeadTest copies it.
            // GetPatientNote runs last, so its NTE text replaces notes set from TX or ST results.
            p.myPhoneNumbers = getPatientPhoneNumbers(oru.GetPATIENT_RESULT().PATIENT.PID);
            p.RaceList = getPatientRaces(oru.GetPATIENT_RESULT().PATIENT.PID);
            p.EthnicGroupList = getPatientEthnicGroups(oru.GetPATIENT_RESULT().PATIENT.PID);
            setAddresses(oru, ref p);
            setBloodLeadTest(oru, ref p);
            setProvider(oru, ref p);
            setGuardian(oru, ref p);
            setMedicalOrganization(oru, ref p);
            p.PatientNote = GetPatientNote(oru);

            return p;
        }

        /// <summary>
        /// Maps every PID-11 repetition in order. The array is sized from
        /// PatientAddressRepetitionsUsed and filled by index from GetPatientAddress, so both counts
        /// must agree.
        /// </summary>
        public static void setAddresses(ORU_R01 oru, ref ELRPatient p)
        {
            p.myAddresses = new ELRAddressDTO[oru.GetPATIENT_RESULT().PATIENT.PID.PatientAddressRepetitionsUsed];

            XAD[] patientAddresses = oru.GetPATIENT_RESULT().PATIENT.PID.GetPatientAddress();
            int i = 0;
            foreach (XAD patientAddress in patientAddresses)
            {
                ELRAddressDTO a = new ELRAddressDTO();

                a.myAddressType = patientAddress.AddressType.Value;
                a.myAddressText = patientAddress.StreetAddress.Value;
                a.myAddressLine2 = patientAddress.OtherDesignation.Value;
                a.myCityName = patientAddress.City.Value;
                a.myCounty = patientAddress.CountyParishCode.Value;
                a.myState = patientAddress.StateOrProvince.Value;
                a.myZipcode = patientAddress.ZipOrPostalCode.Value;
                a.CensusTract = patientAddress.CensusTract.Value;

                p.myAddresses[i] = a;
                i++;
            }
        }

        /// <summary>
        /// Builds the provider from OBR-16 of the first order observation. If its family name is
        /// null or empty, it uses ORC-12 instead. In both branches the phone comes from OBR-17 and
        /// the address from getProviderAddress.
        /// </summary>
        public static void setProvider(ORU_R01 oru, ref ELRPatient p)
        {
            ELRProviderDTO pr = new ELRProviderDTO();
            OBR obrSeg = oru.GetPATIENT_RESULT().GetORDER_OBSERVATION().OBR;
            XCN provider = obrSeg.GetOrderingProvider(0);
            if (provider.FamilyLastName.FamilyName.Value != null && provider.FamilyLastName.FamilyName.Value != string.Empty)
            {
                pr.LastName = provider.FamilyLastName.FamilyName.Value;
                pr.FirstName = provider.GivenName.Value;
                pr.MiddleName = provider.MiddleInitialOrName.Value;
                pr.NamePrefix = provider.PrefixEgDR.Value;
                pr.NameSuffix = provider.SuffixEgJRorIII.Value;
                pr.Degree = provider.DegreeEgMD.Value;
                pr.ProviderCode = provider.IDNumber.Value;
                pr.AreaCode = obrSeg.GetOrderCallbackPhoneNumber(0).AreaCityCode.Value;
                // Area code and number are concatenated, so "555" and "1234567" give "5551234567";
                // a null area code contributes nothing to the result.
                pr.PhoneNumber = pr.AreaCode + obrSeg.GetOrderCallbackPhoneNumber(0).PhoneNumber.Value;
            }
            else
            {
                ORC orcSeg = oru.GetPATIENT_RESULT().GetORDER_OBSERVATION().ORC;
                provider = orcSeg.GetOrderingProvider(0);
                pr.LastName = provider.FamilyLastName.FamilyName.Value;
                pr.FirstName = provider.GivenName.Value;
                pr.MiddleName = provider.MiddleInitialOrName.Value;
                pr.NamePrefix = provider.PrefixEgDR.Value;
                pr.NameSuffix = provider.SuffixEgJRorIII.Value;
                pr.Degree = provider.DegreeEgMD.Value;
                pr.ProviderCode = provider.IDNumber.Value;
                pr.AreaCode = obrSeg.GetOrderCallbackPhoneNumber(0).AreaCityCode.Value;
                pr.PhoneNumber = pr.AreaCode + obrSeg.GetOrderCallbackPhoneNumber(0).PhoneNumber.Value;

            }
            // Runs after the name fields so it can replace pr.AddressList with the ORC-24 address.
            getProviderAddress(oru, ref pr);
            p.Provider = pr;
        }

        /// <summary>
        /// Replaces eProv.AddressList with a new list holding one address, taken from the first
        /// ORC-24 repetition of the first order observation.
        /// </summary>
        public static void getProviderAddress(ORU_R01 oru,
            ref ELRProviderDTO eProv)
        {
            eProv.AddressList = new List<ELRAddressDTO>();
            ELRAddressDTO pAddress = new ELRAddressDTO();

            ORC orcSeg = oru.GetPATIENT_RESULT().GetORDER_OBSERVATION().ORC;
            XAD addr = orcSeg.GetOrderingProviderAddress(0);
            pAddress.myAddressText = addr.StreetAddress.Value;
            pAddress.myAddressLine2 = addr.OtherDesignation.Value;
            pAddress.myCityName = addr.City.Value;
            pAddress.myState = addr.StateOrProvince.Value;
            pAddress.myZipcode = addr.ZipOrPostalCode.Value;
            pAddress.myCounty = addr.CountyParishCode.Value;
            pAddress.myAddressType = addr.AddressType.Value;
            pAddress.CensusTract = addr.CensusTract.Value;
            eProv.AddressList.Add(pAddress);
        }

        /// <summary>
        /// Fills the guardian from the first NK1 of the first PATIENT_RESULT, using the first
        /// repetition of its name, phone and address.
        /// </summary>
        public static void setGuardian(ORU_R01 oru, ref ELRPatient p)
        {
            ELRGuardianDTO g = new ELRGuardianDTO();
            NK1 guardian = oru.GetPATIENT_RESULT().PATIENT.GetNK1(0);
            XPN guardianName = guardian.GetName(0);
            XTN guardianPhone = guardian.GetPhoneNumber(0);
            g.LastName = guardianName.FamilyLastName.FamilyName.Value;
            g.FirstName = guardianName.GivenName.Value;
            g.MiddleName = guardianName.MiddleInitialOrName.Value;
            g.NamePrefix = guardianName.PrefixEgDR.Value;
            g.NameSuffix = guardianName.SuffixEgJRorIII.Value;
            g.Degree = guardianName.DegreeEgMD.Value;
            g.AreaCode = guardianPhone.AreaCityCode.Value;
            g.PhoneNumber = guardianPhone.PhoneNumber.Value;
            g.RelationshipType = guardian.Relationship.Text.Value;

            XAD guardianAdd = guardian.GetAddress(0);
            g.GuardianAddress = new ELRAddressDTO();
            g.GuardianAddress.myAddressText = guardianAdd.StreetAddress.Value;
            g.GuardianAddress.myAddressLine2 = guardianAdd.OtherDesignation.Value;
            g.GuardianAddress.myCityName = guardianAdd.City.Value;
            g.GuardianAddress.myState = guardianAdd.StateOrProvince.Value;
            g.GuardianAddress.myZipcode = guardianAdd.ZipOrPostalCode.Value;
            g.GuardianAddress.myCounty = guardianAdd.CountyParishCode.Value;
            g.GuardianAddress.myAddressType = guardianAdd.AddressType.Value;
            g.GuardianAddress.CensusTract = guardianAdd.CensusTract.Value;


            // Only one rule applies. An empty guardian last name takes the patient's non-empty
            // last name. Otherwise an empty first name copies a non-empty last name. Both tests
            // compare with string.Empty, so null values trigger neither rule.
            if (g.LastName == string.Empty && p.myLastname != string.Empty)
            {
                g.LastName = p.myLastname;
            }
            else if (g.FirstName == string.Empty && g.LastName != string.Empty)
            {
                g.FirstName = g.LastName;
            }

            p.PatientGuardian = g;
        }

        /// <summary>
        /// Builds the ordering facility from the first order observation's ORC: ORC-21 gives the
        /// name and ID, ORC-23 the phone and ORC-22 the address. Type and role code are fixed
        /// strings.
        /// </summary>
        public static void setMedicalOrganization(ORU_R01 oru, ref ELRPatient p)
        {

            ELRMedicalOrganizationDTO m = new ELRMedicalOrganizationDTO();
            ORC orcSeg = oru.GetPATIENT_RESULT().GetORDER_OBSERVATION().ORC;
            m.OrganizationName = orcSeg.GetOrderingFacilityName(0).OrganizationName.Value;
            m.OrganizationCodeIdentifier = orcSeg.GetOrderingFacilityName(0).IDNumber.Value;
            m.OrganizationType = "Ordering Facility";
            m.OrganizationRoleCode = "OFAC_RC";
            m.OrganizationAreaCode = orcSeg.GetOrderingFacilityPhoneNumber(0).AreaCityCode.Value;
            m.OrganizationPhoneNumber = orcSeg.GetOrderingFacilityPhoneNumber(0).PhoneNumber.Value;

            ELRAddressDTO a = new ELRAddressDTO();
            XAD facilityAddress = orcSeg.GetOrderingFacilityAddress(0);
            a.myAddressText = facilityAddress.StreetAddress.Value;
            a.myAddressLine2 = facilityAddress.OtherDesignation.Value;
            a.myCityName = facilityAddress.City.Value;
            a.myState = facilityAddress.StateOrProvince.Value;
            a.myZipcode = facilityAddress.ZipOrPostalCode.Value;
            a.myCounty = facilityAddress.CountyParishCode.Value;
            a.myAddressType = facilityAddress.AddressType.Value;
            a.CensusTract = facilityAddress.CensusTract.Value;
            m.OrganizationAddress = a;
            p.PatientMedicalOrganization = m;
        }

        /// <summary>
        /// Returns one name DTO per PID-5 repetition, in message order. The array is sized from
        /// PatientNameRepetitionsUsed and filled by position.
        /// </summary>
        public static ELRPersonNameDTO[] getPatientNames(PID pSeg)
        {
            ELRPersonNameDTO[] arr = new ELRPersonNameDTO[pSeg.PatientNameRepetitionsUsed];
            XPN[] patientNames = pSeg.GetPatientName();

            int j = 0;
            foreach (XPN patientName in patientNames)
            {
                arr[j] = new ELRPersonNameDTO()
                {
                    NameRepresentationCode = patientName.NameRepresentationCode.Value,
                    NameTypeCode = patientName.NameTypeCode.Value,
                    PersonLastName = patientName.FamilyLastName.FamilyName.Value,
                    PersonFirstName = patientName.GivenName.Value,
                    PersonMiddleNameOrMiddleInitial = patientName.MiddleInitialOrName.Value,
                    PersonNamePrefix = patientName.PrefixEgDR.Value,
                    PersonNameSuffix = patientName.SuffixEgJRorIII.Value,
                    PersonDegree = patientName.DegreeEgMD.Value
                };
                j++;
            }

            return arr;
        }

        /// <summary>
        /// Returns one DTO per PID-22 repetition, built from its identifier and text.
        /// </summary>
        public static ELRPatientEthnicGroupDTO[] getPatientEthnicGroups(PID pSeg)
        {
            CE[] patientEthnicGroups = pSeg.GetEthnicGroup();
            ELRPatientEthnicGroupDTO[] ethnicGroups = new ELRPatientEthnicGroupDTO[pSeg.EthnicGroupRepetitionsUsed];

            int j = 0;
            foreach (CE pei in patientEthnicGroups)
            {
                ethnicGroups[j] = new ELRPatientEthnicGroupDTO(pei.Identifier.Value, pei.Text.Value);
                j++;
            }
            return ethnicGroups;
        }

        /// <summary>
        /// Returns one DTO per PID-10 repetition, with CodeValue from the identifier and
        /// DisplayValue from the text.
        /// </summary>
        public static ELRPatientRaceDTO[] getPatientRaces(PID pSeg)
        {
            CE[] patientRaces = pSeg.GetRace();
            ELRPatientRaceDTO[] races = new ELRPatientRaceDTO[pSeg.RaceRepetitionsUsed];

            int j = 0;
            foreach (CE pri in patientRaces)
            {
                races[j] = new ELRPatientRaceDTO()
                {
                    CodeValue = pri.Identifier.Value,
                    DisplayValue = pri.Text.Value
                };
                j++;
            }

            return races;
        }

        /// <summary>
        /// Home numbers (PID-13) come first, then business numbers (PID-14), in one array. For
        /// example, two home and one business number fill indices 0 and 1 with home and index 2
        /// with business.
        /// </summary>
        public static ELRTelephoneNumberDTO[] getPatientPhoneNumbers(PID pSeg)
        {
            ELRTelephoneNumberDTO[] patientPhoneNumbers = new ELRTelephoneNumberDTO[pSeg.PhoneNumberHomeRepetitionsUsed +
                pSeg.PhoneNumberBusinessRepetitionsUsed];
            XTN[] phonesHome = pSeg.GetPhoneNumberHome();
            int i = 0;
            foreach (XTN phoneNum in phonesHome)
            {
                patientPhoneNumbers[i] = new ELRTelephoneNumberDTO()
                {
                    AreaCode = phoneNum.AreaCityCode.Value,
                    CountryCode = phoneNum.CountryCode.Value,
                    PhoneNumber = phoneNum.PhoneNumber.Value,
                    PhoneType = "Patient Home",
                    EquipmentType = phoneNum.TelecommunicationEquipmentType.Value,
                    Extension = phoneNum.Extension.Value,
                    CommunicationUseCode = phoneNum.TelecommunicationUseCode.Value
                };
                i++;
            }

            XTN[] phonesBusiness = pSeg.GetPhoneNumberBusiness();
            foreach (XTN phoneNum in phonesBusiness)
            {
                patientPhoneNumbers[i] = new ELRTelephoneNumberDTO()
                {
                    AreaCode = phoneNum.AreaCityCode.Value,
                    CountryCode = phoneNum.CountryCode.Value,
                    PhoneNumber = phoneNum.PhoneNumber.Value,
                    PhoneType = "Patient Business",
                    EquipmentType = phoneNum.TelecommunicationEquipmentType.Value,
                    Extension = phoneNum.Extension.Value,
                    CommunicationUseCode = phoneNum.TelecommunicationUseCode.Value
                };
                i++;
            }

            return patientPhoneNumbers;
        }

        /// <summary>
        /// Maps an administrative sex code case-insensitively: "F" or "f" gives Female, "M" gives
        /// Male, and any other code gives Unknown. A null argument throws on ToUpper.
        /// </summary>
        public static string HHLPSSGender(string genderCode)
        {
            string res;
            switch (genderCode.ToUpper())
            {
                case "F":
                    res = "Female";
                    break;
                case "M":
                    res = "Male";
                    break;
                case "U":
                    res = "Unknown";
                    break;
                default:
                    res = "Unknown";
                    break;
            }

            // default
            return res;
        }

        /// <summary>
        /// Joins the first comment of each NTE under the first observation of the first order,
        /// putting a space after each. Two notes "A" and "B" give "A B ", and with no NTE the
        /// result is an empty string.
        /// </summary>
        public static string GetPatientNote(ORU_R01 oru)
        {
            string ret = string.Empty;
            int nteCt = oru.GetPATIENT_RESULT().GetORDER_OBSERVATION().GetOBSERVATION().NTERepetitionsUsed;
            for (int i = 0; i < nteCt; i++)
            {
                ret += oru.GetPATIENT_RESULT(0).GetORDER_OBSERVATION().GetOBSERVATION().GetNTE(i).GetComment(0).Value + " ";
            }
            return ret;
        }
    }
}
