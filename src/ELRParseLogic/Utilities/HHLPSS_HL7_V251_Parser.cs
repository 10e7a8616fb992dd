/*
 * Converts an HL7 v2.5.1 ORU^R01 lab result message, already parsed by NHapi, into an ELRPatient
 * with its addresses, blood lead tests, ordering provider, guardian, ordering facility and note.
 * getPatient is the entry point. It copies and validates demographics from the PID segment, then
 * calls the set methods in turn, and each one writes its part onto the same ELRPatient. Most
 * values come from the first patient result and the first order group. Only setBloodLeadTest walks
 * every order group, building one lab test per group. getPatient sets the patient ID and last name
 * before setBloodLeadTest and setGuardian run, because both of them read those fields.
 */
using DALRIVIK.Lead.HHLPSS.ELRParseLogic;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator.DTOValidators;
using DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator;
using DALRIVIK.Lead.HHLPSS.Service.Contract;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
using DALRIVIK.Lead.HHLPSS.SharedEnums;
using NHapi.Model.V251.Message;
using System;
using System.Collections.Generic;
using System.Globalization;


namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities
{
    /// <summary>
    /// Every member is static, and each method reads only the message or segment it is given and
    /// writes only to the DTOs it is passed or returns.
    /// </summary>
    public static class HHLPSS_HL7_V251_Parser
    {
        #region Constants
        /// <summary>
        /// Assigned as-is to ELRPatient.RoleCode in getPatient.
        /// </summary>
        private const string patientRoleCode = "2126";
        /// <summary>
        /// Written into ResultComparator when a structured numeric result carries its number in the
        /// comparator slot (see setBloodLeadTest).
        /// </summary>
        private const string resultTypeEqualsTo = "^";
        #endregion Constants

        #region Properties
        private static IVocabularyService VocabularyService { get; }
        #endregion Properties


        /// <summary>
        /// Builds one ELRAddressDTO per repetition of the patient address field in PID, keeping the
        /// message order. A PID with no address repetitions gives an empty array rather than null.
        /// </summary>
        public static void setAddresses(ORU_R01 oru, ref ELRPatient p)
        {
            NHapi.Model.V251.Segment.PID pid = oru.GetPATIENT_RESULT().PATIENT.PID;
            // The array is sized from the repetition count and filled by the loop below with a
            // running index, so each repetition returned by GetPatientAddress lands at its own
            // position.
            p.myAddresses = new ELRAddressDTO[pid.PatientAddressRepetitionsUsed];
            NHapi.Model.V251.Datatype.XAD[] pidPatientAddress = pid.GetPatientAddress();

            int count = 0;
            foreach (NHapi.Model.V251.Datatype.XAD pidAddressRecord in pidPatientAddress)
            {
                p.myAddresses[count] = new ELRAddressDTO();
                p.myAddresses[count].myAddressType = pidAddressRecord.AddressType.Value;
                p.myAddresses[count].myAddressText = pidAddressRecord.StreetAddress.StreetOrMailingAddress.Value; //NOTE: StreetOrMailingAddress is deprecated, use StreetName or DeliveryAddress.Line1 insted
                p.myAddresses[count].myAddressLine2 = pidAddressRecord.OtherDesignation.Value;
                p.myAddresses[count].myCityName = pidAddressRecord.City.Value;
                p.myAddresses[count].myCounty = pidAddressRecord.CountyParishCode.Value;
                p.myAddresses[count].myState = pidAddressRecord.StateOrProvince.Value;
                p.myAddresses[count].myZipcode = pidAddressRecord.ZipOrPostalCode.Value;
                p.myAddresses[count].CensusTract = pidAddressRecord.CensusTract.Value;
                count++;
            }
        }

        /// <summary>
        /// Takes the ordering provider from the first repetition of OBR in the first order group,
        /// adds the callback phone, then lets getProviderAddress attach the address from the same
        /// order group's ORC before storing the provider on the patient.
        /// </summary>
        public static void setProvider(ORU_R01 oru, ref ELRPatient p)
        {
            ELRProviderDTO pDTO = new ELRProviderDTO();

            NHapi.Model.V251.Segment.OBR obr = oru.GetPATIENT_RESULT().GetORDER_OBSERVATION(0).OBR;
            NHapi.Model.V251.Datatype.XCN ordering_Provider = obr.GetOrderingProvider(0);

            pDTO.LastName = ordering_Provider.FamilyName.Surname.Value;
            pDTO.FirstName = ordering_Provider.GivenName.Value;
            pDTO.MiddleName = ordering_Provider.SecondAndFurtherGivenNamesOrInitialsThereof.Value;
            pDTO.NamePrefix = ordering_Provider.PrefixEgDR.Value;
            pDTO.NameSuffix = ordering_Provider.SuffixEgJRorIII.Value;
            pDTO.Degree = ordering_Provider.DegreeEgMD.Value;
            // A provider ID is kept only when it is exactly 10 characters long; any other length,
            // or no ID, leaves ProviderCode at its default.
            if (ordering_Provider.IDNumber.Value != null && ordering_Provider.IDNumber.Value.Length == 10)
            {
                pDTO.ProviderCode = ordering_Provider.IDNumber.Value;
            }
            string area = obr.GetOrderCallbackPhoneNumber(0).AreaCityCode.Value; //NOTE: AreaCityCode is Deprecated. Use AreaCode instead.
            pDTO.AreaCode = area;
            // The phone number is the area code followed directly by the local number, so "555"
            // and "1234567" give "5551234567"; a null area code is concatenated as an empty
            // string, leaving only the local number.
            pDTO.PhoneNumber = area + obr.GetOrderCallbackPhoneNumber(0).LocalNumber.Value;


            // Runs after the name and phone fields are set and before the DTO is stored, so
            // p.Provider is assigned only once it is complete.
            getProviderAddress(oru, ref pDTO);

            p.Provider = pDTO;

        }

        /// <summary>
        /// Sets the provider address list from the ordering provider address of the first order.
        /// </summary>
        /// <param name="oru"></param>
        /// <param name="eProv"></param>
        public static void getProviderAddress(ORU_R01 oru, ref ELRProviderDTO eProv)
        {
            NHapi.Model.V251.Segment.ORC orc = oru.GetPATIENT_RESULT().GetORDER_OBSERVATION(0).ORC;
            // Any list already on the DTO is replaced, so after this call AddressList holds
            // exactly one entry, even when every field of the address is empty.
            eProv.AddressList = new List<ELRAddressDTO>();
            ELRAddressDTO pAddress = new ELRAddressDTO();
            NHapi.Model.V251.Datatype.XAD order_Address = orc.GetOrderingProviderAddress(0);
            pAddress.myAddressText = order_Address.StreetAddress.StreetOrMailingAddress.Value;
            pAddress.myAddressLine2 = order_Address.OtherDesignation.Value;
            pAddress.myCityName = order_Address.City.Value;
            pAddress.myState = order_Address.StateOrProvince.Value;
            pAddress.myZipcode = order_Address.ZipOrPostalCode.Value;
            pAddress.myCounty = order_Address.CountyParishCode.Value;
            pAddress.myAddressType = order_Address.AddressType.Value;
            pAddress.CensusTract = order_Address.CensusTract.Value;
            eProv.AddressList.Add(pAddress);
        }

        /// <summary>
        /// Fills the guardian from the first NK1 segment: its first name, phone and address
        /// repetitions, plus the relationship text.
        /// </summary>
        public static void setGuardian(ORU_R01 oru, ref ELRPatient p)
        {
            ELRGuardianDTO guardian = new ELRGuardianDTO();

            NHapi.Model.V251.Segment.NK1 nk1 = oru.GetPATIENT_RESULT(0).PATIENT.GetNK1(0);
            guardian.LastName = nk1.GetName(0).FamilyName.Surname.Value;
            guardian.FirstName = nk1.GetName(0).GivenName.Value;
            guardian.MiddleName = nk1.GetName(0).SecondAndFurtherGivenNamesOrInitialsThereof.Value;
            guardian.NamePrefix = nk1.GetName(0).PrefixEgDR.Value;
            guardian.NameSuffix = nk1.GetName(0).SuffixEgJRorIII.Value;
            guardian.Degree = nk1.GetName(0).DegreeEgMD.Value;

            guardian.AreaCode = nk1.GetPhoneNumber(0).AreaCityCode.Value; //NOTE: AreaCityCode is Deprecated. Use AreaCode instead.
            guardian.PhoneNumber = nk1.GetPhoneNumber(0).LocalNumber.Value;
            guardian.RelationshipType = nk1.Relationship.Text.Value;

            NHapi.Model.V251.Datatype.XAD relation_Address = nk1.GetAddress(0);
            guardian.GuardianAddress = new ELRAddressDTO();
            guardian.GuardianAddress.myAddressText = relation_Address.StreetAddress.StreetOrMailingAddress.Value;
            guardian.GuardianAddress.myAddressLine2 = relation_Address.OtherDesignation.Value;
            guardian.GuardianAddress.myCityName = relation_Address.City.Value;
            guardian.GuardianAddress.myState = relation_Address.StateOrProvince.Value;
            guardian.GuardianAddress.myZipcode = relation_Address.ZipOrPostalCode.Value;
            guardian.GuardianAddress.myCounty = relation_Address.CountyParishCode.Value;
            guardian.GuardianAddress.myAddressType = relation_Address.AddressType.Value;
            guardian.GuardianAddress.CensusTract = relation_Address.CensusTract.Value;

            // Fallbacks for missing names. A blank guardian last name takes the patient's last
            // name, which getPatient has already set. Only when that branch does not run does a
            // blank first name get the guardian's last name. So a guardian with no names at all
            // and a patient with a last name ends up with a last name and a still-empty first
            // name.
            if (string.IsNullOrWhiteSpace(guardian.LastName) && !string.IsNullOrWhiteSpace(p.myLastname))
            {
                guardian.LastName = p.myLastname;
            }
            else if (string.IsNullOrWhiteSpace(guardian.FirstName) && !string.IsNullOrWhiteSpace(guardian.LastName))
            {
                guardian.FirstName = guardian.LastName;
            }


            p.PatientGuardian = guardian;
        }

        /// <summary>
        /// Describes the ordering facility from the ORC of the first order group, tagging it with
        /// fixed type and role strings so later code can tell this organization's role apart.
        /// </summary>
        public static void setMedicalOrganization(ORU_R01 oru, ref ELRPatient p)
        {
            NHapi.Model.V251.Segment.ORC orc = oru.GetPATIENT_RESULT().GetORDER_OBSERVATION(0).ORC;

            ELRMedicalOrganizationDTO org = new ELRMedicalOrganizationDTO();
            org.OrganizationName = orc.GetOrderingFacilityName(0).OrganizationName.Value;
            org.OrganizationCodeIdentifier = orc.GetOrderingFacilityName(0).IDNumber.Value;
            org.OrganizationType = "Ordering Facility";
            org.OrganizationRoleCode = "OFAC_RC";
            org.OrganizationAreaCode = orc.GetOrderingFacilityPhoneNumber(0).AreaCityCode.Value;//NOTE: AreaCityCode is Deprecated. Use AreaCode instead.
            org.OrganizationPhoneNumber = orc.GetOrderingFacilityPhoneNumber(0).LocalNumber.Value;

            ELRAddressDTO oAddress = new ELRAddressDTO();
            NHapi.Model.V251.Datatype.XAD facility_Address = orc.GetOrderingFacilityAddress(0);
            oAddress.myAddressText = facility_Address.StreetAddress.StreetOrMailingAddress.Value;
            oAddress.myAddressLine2 = facility_Address.OtherDesignation.Value;
            oAddress.myCityName = facility_Address.City.Value;
            oAddress.myState = facility_Address.StateOrProvince.Value;
            oAddress.myZipcode = facility_Address.ZipOrPostalCode.Value;
            oAddress.myCounty = facility_Address.CountyParishCode.Value;
            oAddress.myAddressType = facility_Address.AddressType.Value;
            oAddress.CensusTract = facility_Address.CensusTract.Value;

            org.OrganizationAddress = oAddress;
            p.PatientMedicalOrganization = org;
        }

        /// <summary>
        /// Builds one LabTestDTO per order group in the first patient result. Each test combines
        /// that group's OBR, the OBX of its first observation and the specimen data of the first
        /// order group. Dates, test method, labs, observation codes and the result value are copied
        /// across, and the test is then checked for required data.
        /// </summary>
        public static void setBloodLeadTest(ORU_R01 oru, ref ELRPatient p)
        {
            // spm starts as the first specimen of the first order group, and the loop below only
            // ever reassigns it to that same specimen, so specimen data is shared by every test
            // built here.
            NHapi.Model.V251.Segment.SPM spm = oru.GetPATIENT_RESULT().GetORDER_OBSERVATION().GetSPECIMEN().SPM;
            bool specObsFound = false;
            // rCount sizes three parallel arrays: the tests, the OBR segments and the OBX
            // segments. Index i in each refers to the same order group.
            int rCount = oru.GetPATIENT_RESULT(0).ORDER_OBSERVATIONRepetitionsUsed;
            p.myBloodLeadTests = new LabTestDTO[rCount];

            NHapi.Model.V251.Segment.OBR[] obr = new NHapi.Model.V251.Segment.OBR[rCount];
            NHapi.Model.V251.Segment.OBX[] obx = new NHapi.Model.V251.Segment.OBX[rCount];
            for (int i = 0; i < rCount; i++)
            {
                obr[i] = oru.GetPATIENT_RESULT(0).GetORDER_OBSERVATION(i).OBR;
                // Only the first OBSERVATION of each order group is read, so additional OBX
                // results in one order group do not produce extra tests.
                obx[i] = oru.GetPATIENT_RESULT(0).GetORDER_OBSERVATION(i).GetOBSERVATION().OBX;

                //NOTE: Always try to use the OBSERVATION ORDER information first.  Only if it is missing should we revert to the specimen data
                //      since this message will be canned and not of particular use.
                if (oru.GetPATIENT_RESULT(0).GetORDER_OBSERVATION().GetSPECIMEN(0).SPM.SpecimenType.Text.Value != null)
                {
                    // The check reads the first order group's specimen regardless of i, so
                    // specObsFound becomes true when that specimen has specimen type text,
                    // whichever pass finds it.
                    spm = oru.GetPATIENT_RESULT().GetORDER_OBSERVATION().GetSPECIMEN().SPM; //track that we found specimen info
                    specObsFound = true;
                }
            }

            int typeCounter = 0;
            foreach (NHapi.Model.V251.Segment.OBX observation in obx)
            {
                p.myBloodLeadTests[typeCounter] = new LabTestDTO();
                // Links the test to the patient ID, which getPatient sets before calling this
                // method.
                p.myBloodLeadTests[typeCounter].myPatient = p.myID;

                // Specimen source site and received date are copied only when the first specimen
                // has specimen type text; otherwise those fields keep their defaults.
                if (specObsFound)
                {
                    if (spm.SpecimenSourceSite != null)
                    {
                        p.myBloodLeadTests[typeCounter].SiteCode = spm.SpecimenSourceSite.Text.Value;
                    }

                    if (spm.SpecimenReceivedDateTime.Time.Value != null)
                    {
                        p.myBloodLeadTests[typeCounter].ReceivedDate = getTestDate(spm.SpecimenReceivedDateTime.Time.Value);
                    }
                }

                p.myBloodLeadTests[typeCounter].FundingSourceCode = obr[typeCounter].FillerField1.Value;

                if (observation.DateTimeOfTheAnalysis.Time.Value != null)
                {
                    p.myBloodLeadTests[typeCounter].AnalysisDate = getTestDate(observation.DateTimeOfTheAnalysis.Time.Value);
                }

                // The tiered date prefers the observation time and falls back to the analysis
                // time; with neither present it stays at its default.
                if (observation.DateTimeOfTheObservation.Time.Value != null)
                {
                    p.myBloodLeadTests[typeCounter].TieredDate = getTestDate(observation.DateTimeOfTheObservation.Time.Value);
                }
                else if (observation.DateTimeOfTheAnalysis.Time.Value != null)
                {
                    p.myBloodLeadTests[typeCounter].TieredDate = getTestDate(observation.DateTimeOfTheAnalysis.Time.Value);
                }

                // Starts empty, then the chain below picks the first non-empty part of OBR
                // specimen source: identifier, text, alternate text, then collection method.
                p.myBloodLeadTests[typeCounter].TestMethod = "";

                //Try the Observation value from OBR first, that is the preferable data
                if (!string.IsNullOrEmpty(obr[typeCounter].SpecimenSource.SpecimenSourceNameOrCode.Identifier.Value))
                {
                    p.myBloodLeadTests[typeCounter].TestMethod = obr[typeCounter].SpecimenSource.SpecimenSourceNameOrCode.Identifier.Value;
                }
                else if (!string.IsNullOrEmpty(obr[typeCounter].SpecimenSource.SpecimenSourceNameOrCode.Text.Value))
                {
                    p.myBloodLeadTests[typeCounter].TestMethod = obr[typeCounter].SpecimenSource.SpecimenSourceNameOrCode.Text.Value;
                }
                else if (!string.IsNullOrEmpty(obr[typeCounter].SpecimenSource.SpecimenSourceNameOrCode.AlternateText.Value))
                {
                    p.myBloodLeadTests[typeCounter].TestMethod = obr[typeCounter].SpecimenSource.SpecimenSourceNameOrCode.AlternateText.Value;
                }
                else if (!string.IsNullOrEmpty(obr[typeCounter].SpecimenSource.SpecimenCollectionMethod.Value))
                {
                    p.myBloodLeadTests[typeCounter].TestMethod = obr[typeCounter].SpecimenSource.SpecimenCollectionMethod.Value;
                }
                else if (obr[typeCounter].UniversalServiceIdentifier.Text.Value != null)
                {
                    //look at the order
                    if (obr[typeCounter].UniversalServiceIdentifier.Text.Value.ToUpper().Contains("BLDC") || obr[typeCounter].UniversalServiceIdentifier.Text.Value.ToUpper().Contains("CAPILLARY"))
                    {
                        p.myBloodLeadTests[typeCounter].TestMethod = "BLDC"; //"Capillary";
                    }
                    else if (obr[typeCounter].UniversalServiceIdentifier.Text.Value.ToUpper().Contains("BLDV") || obr[typeCounter].UniversalServiceIdentifier.Text.Value.ToUpper().Contains("VENOUS"))
                    {
                        p.myBloodLeadTests[typeCounter].TestMethod = "BLDV"; //"Venous";
                    }
                    else if (obr[typeCounter].UniversalServiceIdentifier.Text.Value.ToUpper().Contains("BLDA") || obr[typeCounter].UniversalServiceIdentifier.Text.Value.ToUpper().Contains("ARTERIAL"))
                    {
                        p.myBloodLeadTests[typeCounter].TestMethod = "BLDA"; //"Arterial";
                    }
                    else if (obr[typeCounter].UniversalServiceIdentifier.Text.Value.ToUpper().Contains("CBLD") || obr[typeCounter].UniversalServiceIdentifier.Text.Value.ToUpper().Contains("CORD"))
                    {
                        p.myBloodLeadTests[typeCounter].TestMethod = "CBLD"; //"Cord";
                    }
                    else if (obr[typeCounter].UniversalServiceIdentifier.Text.Value.ToUpper().Contains("FLT") || obr[typeCounter].UniversalServiceIdentifier.Text.Value.ToUpper().Contains("FILTER"))
                    {
                        p.myBloodLeadTests[typeCounter].TestMethod = "FLT"; //"Filtered Blood";
                    }
                    else
                    {
                        p.myBloodLeadTests[typeCounter].TestMethod = "BLDU";
                    }
                }
                else
                {
                    p.myBloodLeadTests[typeCounter].TestMethod = "BLDU";
                }

                //SPM
                if ((p.myBloodLeadTests[typeCounter].TestMethod == "BLDU" & specObsFound) || (spm.SpecimenTypeModifierRepetitionsUsed > 0))
                {

                    try
                    {

                        if (!string.IsNullOrEmpty(spm.SpecimenType.Text.Value))
                        {
                            // Same keyword order and codes as the service-text search above,
                            // applied to the specimen type text; empty type text gives "BLDU".
                            if (spm.SpecimenType.Text.Value.ToUpper().Contains("BLDC") || spm.SpecimenType.Text.Value.ToUpper().Contains("CAPILLARY"))
                            {
                                p.myBloodLeadTests[typeCounter].TestMethod = "BLDC"; //"Capillary";
                            }
                            else if (spm.SpecimenType.Text.Value.ToUpper().Contains("BLDV") || spm.SpecimenType.Text.Value.ToUpper().Contains("VENOUS"))
                            {
                                p.myBloodLeadTests[typeCounter].TestMethod = "BLDV"; //"Venous";
                            }
                            else if (spm.SpecimenType.Text.Value.ToUpper().Contains("BLDA") || spm.SpecimenType.Text.Value.ToUpper().Contains("ARTERIAL"))
                            {
                                p.myBloodLeadTests[typeCounter].TestMethod = "BLDA"; //"Arterial";
                            }
                            else if (spm.SpecimenType.Text.Value.ToUpper().Contains("CBLD") || spm.SpecimenType.Text.Value.ToUpper().Contains("CORD"))
                            {
                                p.myBloodLeadTests[typeCounter].TestMethod = "CBLD"; //"Cord";
                            }
                            else if (spm.SpecimenType.Text.Value.ToUpper().Contains("FLT") || spm.SpecimenType.Text.Value.ToUpper().Contains("FILTER"))
                            {
                                p.myBloodLeadTests[typeCounter].TestMethod = "FLT"; //"Filtered Blood";
                            }
                            else
                            {
                                p.myBloodLeadTests[typeCounter].TestMethod = "BLDU";
                            }
                        }
                        else
                        {
                            p.myBloodLeadTests[typeCounter].TestMethod = "BLDU";
                        }


                    }
                    catch (Exception)
                    {
                        // Any exception while reading the specimen leaves the test method empty
                        // instead of stopping the parse.
                        p.myBloodLeadTests[typeCounter].TestMethod = "";
                    }

                }

                NHapi.Model.V251.Datatype.XCN[] collectors = obr[typeCounter].GetCollectorIdentifier();

                // Only the first collector is used, as the referring lab name and ID; with no
                // collector these stay unset.
                if (collectors.Length > 0)
                {
                    p.myBloodLeadTests[typeCounter].ReferringLabName = collectors[0].FamilyName.Surname.Value;
                    p.myBloodLeadTests[typeCounter].ReferringLabID = collectors[0].IDNumber.Value;
                }

                //OBX
                p.myBloodLeadTests[typeCounter].AnalyzingLabName = observation.ProducerSReference.Text.Value;
                // The producer's identifier fills both AnalyzingLabID and LaboratoryCode.
                p.myBloodLeadTests[typeCounter].AnalyzingLabID = observation.ProducerSReference.Identifier.Value;
                p.myBloodLeadTests[typeCounter].LaboratoryCode = observation.ProducerSReference.Identifier.Value;

                p.myBloodLeadTests[typeCounter].myID = obr[typeCounter].FillerOrderNumber.EntityIdentifier.Value;
                // The observation identifier prefers the OBR procedure code and falls back to the
                // OBX observation identifier. The name and coding system below always come from
                // OBX.
                p.myBloodLeadTests[typeCounter].ObservationIdentifier = obr[typeCounter].ProcedureCode.Identifier.Value;
                if (string.IsNullOrEmpty(p.myBloodLeadTests[typeCounter].ObservationIdentifier))
                {
                    p.myBloodLeadTests[typeCounter].ObservationIdentifier = observation.ObservationIdentifier.Identifier.Value;
                }
                p.myBloodLeadTests[typeCounter].ObservationName = observation.ObservationIdentifier.Text.Value;
                p.myBloodLeadTests[typeCounter].ObservationCodingSystem = observation.ObservationIdentifier.NameOfCodingSystem.Value;
                p.myBloodLeadTests[typeCounter].ResultTypeCode = observation.ValueType.Value;


                // Uses the first observation method: its text if present, else its identifier,
                // else an empty string.
                if (!string.IsNullOrEmpty(observation.GetObservationMethod(0).Text.Value))
                {
                    p.myBloodLeadTests[typeCounter].LabMethod = observation.GetObservationMethod(0).Text.Value;
                }
                else if (!string.IsNullOrEmpty(observation.GetObservationMethod(0).Identifier.Value))
                {
                    p.myBloodLeadTests[typeCounter].LabMethod = observation.GetObservationMethod(0).Identifier.Value;
                }
                else
                {
                    p.myBloodLeadTests[typeCounter].LabMethod = "";
                }


                // Only the first observation value repetition is read. It is cast according to
                // ValueType, so Data must hold that datatype or the cast throws. Value types other
                // than SN, NM, CWE and CE leave the result string and code unset here.
                NHapi.Base.Model.Varies result = observation.GetObservationValue(0);
                if (p.myBloodLeadTests[typeCounter].ResultTypeCode == "SN")
                {
                    //SN = Structured Numeric
                    NHapi.Model.V251.Datatype.SN sn = (NHapi.Model.V251.Datatype.SN)result.Data;
                    p.myBloodLeadTests[typeCounter].TestResultString = sn.Num1.Value; //The default (Only) behavior is to store the real value as a string to eliminate any normalization or priority checks with in the system.  
                    p.myBloodLeadTests[typeCounter].ResultComparator = sn.Comparator.Value;
                    //in some rare instance the comparator is in the actual result. Move it to the correct location(s) 
                    if (float.TryParse(p.myBloodLeadTests[typeCounter].ResultComparator, out _) && p.myBloodLeadTests[typeCounter].TestResultString == null)
                    {
                        p.myBloodLeadTests[typeCounter].TestResultString = p.myBloodLeadTests[typeCounter].ResultComparator;
                        p.myBloodLeadTests[typeCounter].ResultComparator = resultTypeEqualsTo; //force it to equals and move forward.
                    }
                }
                else if (p.myBloodLeadTests[typeCounter].ResultTypeCode == "NM")
                {
                    //NM = Numeric
                    NHapi.Model.V251.Datatype.NM nm = (NHapi.Model.V251.Datatype.NM)result.Data;//obx > valueType = NM
                    p.myBloodLeadTests[typeCounter].TestResultString = nm.Value;
                }
                else if (p.myBloodLeadTests[typeCounter].ResultTypeCode == "CWE")
                {
                    //CWE = Coded with Exceptions 
                    NHapi.Model.V251.Datatype.CWE cwe = (NHapi.Model.V251.Datatype.CWE)result.Data;
                    // Code and text are filled independently. The code comes from the identifier,
                    // then the alternate identifier, then the coding system name, then the
                    // alternate coding system name. The text comes from the text, then the
                    // alternate text, then the same two coding system names.
                    if (cwe.Identifier.Value != null)
                    {
                        p.myBloodLeadTests[typeCounter].TestResultsCode = cwe.Identifier.Value;
                    }
                    if (cwe.Text.Value != null)
                    {
                        p.myBloodLeadTests[typeCounter].TestResultString = cwe.Text.Value;
                    }
                    if (string.IsNullOrEmpty(p.myBloodLeadTests[typeCounter].TestResultsCode) && cwe.AlternateIdentifier.Value != null)
                    {
                        p.myBloodLeadTests[typeCounter].TestResultsCode = cwe.AlternateIdentifier.Value;
                    }
                    if (string.IsNullOrEmpty(p.myBloodLeadTests[typeCounter].TestResultString) && cwe.AlternateText.Value != null)
                    {
                        p.myBloodLeadTests[typeCounter].TestResultString = cwe.AlternateText.Value;
                    }

                    if (string.IsNullOrEmpty(p.myBloodLeadTests[typeCounter].TestResultsCode))
                    {
                        if (cwe.NameOfCodingSystem.Value != null)
                        {
                            p.myBloodLeadTests[typeCounter].TestResultsCode = cwe.NameOfCodingSystem.Value;
                        }
                        else if (cwe.NameOfAlternateCodingSystem.Value != null)
                        {
                            p.myBloodLeadTests[typeCounter].TestResultsCode = cwe.NameOfAlternateCodingSystem.Value;
                        }
                    }
                    if (string.IsNullOrEmpty(p.myBloodLeadTests[typeCounter].TestResultString))
                    {
                        if (cwe.NameOfCodingSystem.Value != null)
                        {
                            p.myBloodLeadTests[typeCounter].TestResultString = cwe.NameOfCodingSystem.Value;
                        }
                        else if (cwe.NameOfAlternateCodingSystem.Value != null)
                        {
                            p.myBloodLeadTests[typeCounter].TestResultString = cwe.NameOfAlternateCodingSystem.Value;
                        }
                    }

                }
                else if (p.myBloodLeadTests[typeCounter].ResultTypeCode == "CE")
                {
                    //CE = Coded Element
                    NHapi.Model.V251.Datatype.CE ce = (NHapi.Model.V251.Datatype.CE)result.Data;
                    // Same fallback order as the CWE branch, applied to a CE value.
                    if (ce.Identifier.Value != null)
                    {
                        p.myBloodLeadTests[typeCounter].TestResultsCode = ce.Identifier.Value;
                    }
                    if (ce.Text.Value != null)
                    {
                        p.myBloodLeadTests[typeCounter].TestResultString = ce.Text.Value;
                    }
                    if (string.IsNullOrEmpty(p.myBloodLeadTests[typeCounter].TestResultsCode) && ce.AlternateIdentifier.Value != null)
                    {
                        p.myBloodLeadTests[typeCounter].TestResultsCode = ce.AlternateIdentifier.Value;
                    }
                    if (string.IsNullOrEmpty(p.myBloodLeadTests[typeCounter].TestResultString) && ce.AlternateText.Value != null)
                    {
                        p.myBloodLeadTests[typeCounter].TestResultString = ce.AlternateText.Value;
                    }

                    if (string.IsNullOrEmpty(p.myBloodLeadTests[typeCounter].TestResultsCode))
                    {
                        if (ce.NameOfCodingSystem.Value != null)
                        {
                            p.myBloodLeadTests[typeCounter].TestResultsCode = ce.NameOfCodingSystem.Value;
                        }
                        else if (ce.NameOfAlternateCodingSystem.Value != null)
                        {
                            p.myBloodLeadTests[typeCounter].TestResultsCode = ce.NameOfAlternateCodingSystem.Value;
                        }
                    }
                    if (string.IsNullOrEmpty(p.myBloodLeadTests[typeCounter].TestResultString))
                    {
                        if (ce.NameOfCodingSystem.Value != null)
                        {
                            p.myBloodLeadTests[typeCounter].TestResultString = ce.NameOfCodingSystem.Value;
                        }
                        else if (ce.NameOfAlternateCodingSystem.Value != null)
                        {
                            p.myBloodLeadTests[typeCounter].TestResultString = ce.NameOfAlternateCodingSystem.Value;
                        }
                    }

                }
                
                // The first abnormal flag replaces any result code set above, so a flag wins over
                // a CWE or CE identifier. For SN and NM results it is the only source of a code.
                if (observation.AbnormalFlagsRepetitionsUsed > 0)
                {
                    p.myBloodLeadTests[typeCounter].TestResultsCode = observation.GetAbnormalFlags(0).Value;
                }

                p.myBloodLeadTests[typeCounter].TestReason = obr[typeCounter].GetReasonForStudy(0).Text.Value;
                p.myBloodLeadTests[typeCounter].TestUnits = observation.Units.Identifier.Value;


                // Both a result string and a result code are needed. An NM result with no abnormal
                // flag has no code, so it gets this error.
                if (string.IsNullOrEmpty(p.myBloodLeadTests[typeCounter].TestResultString) || string.IsNullOrEmpty(p.myBloodLeadTests[typeCounter].TestResultsCode))
                {
                    p.myBloodLeadTests[typeCounter].addValidationError("*Test Result", "Missing Required Data Element");
                }

                // Runs after the error above is added, so CheckFieldRequirements sees the test in
                // its final state for this pass.
                p.myBloodLeadTests[typeCounter].requiredElements = LabTestDTOValidator.CheckFieldRequirements(p.myBloodLeadTests[typeCounter]);


                typeCounter++;
            }
        }

        /// <summary>
        /// Reads the first 8 characters as yyyyMMdd with the invariant culture and returns that
        /// date with the time at midnight. A null value, one shorter than 8 characters or one whose
        /// first 8 do not parse returns DateTime.MinValue. A 14-digit timestamp keeps only its date
        /// part.
        /// </summary>
        private static DateTime getTestDate(string testDate)
        {
            DateTime dt;
            string format = "yyyyMMdd"; //indicate the first 8 charaters (The Time) will always be yyyyMMdd
            // The Length check comes first, so PadRight never has to lengthen the string and
            // Substring always has 8 characters to take.
            return (testDate?.Length >= 8 && DateTime.TryParseExact(testDate.PadRight(8, '0').Substring(0, 8), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ? new DateTime(dt.Year, dt.Month, dt.Day) : DateTime.MinValue);
        }


        #region Get Patient Details

        /// <summary>
        /// The Main getPatient For the customized ELR Engine
        /// </summary>
        /// <param name="oru"></param>
        /// <returns></returns>
        public static ELRPatient getPatient(ORU_R01 oru)
        {
            // Reads demographics from the first PID. A missing last name, first name or birth date
            // records a validation error and sets requiredElements to false, but parsing still
            // continues, so a partly filled patient is always returned.
            NHapi.Model.V251.Segment.PID pid = oru.GetPATIENT_RESULT().PATIENT.PID;
            ELRPatient p = new ELRPatient();

            RequiredDataValidator rdValidator = new RequiredDataValidator();
            if (rdValidator.isValid(pid.GetPatientName(0).FamilyName.Surname.Value))
            {
                p.myLastname = pid.GetPatientName(0).FamilyName.Surname.Value;
                // The full name list is built only when the first last name passes validation;
                // otherwise myNames keeps its default.
                p.myNames = getPatientNames(pid);
            }
            else
            {
                p.addValidationError("LastName", rdValidator.ValidationError);
                p.requiredElements = false;
            }

            if (rdValidator.isValid(pid.GetPatientName(0).GivenName.Value))
            {
                p.myFirstname = pid.GetPatientName(0).GivenName.Value;
            }
            else
            {
                p.addValidationError("FirstName", rdValidator.ValidationError);
                p.requiredElements = false;
            }
            p.myMiddlename = pid.GetPatientName(0).SecondAndFurtherGivenNamesOrInitialsThereof.Value;

            RequiredDataValidator dDValidator = new RequiredDataValidator(ValidationDataType.DataDate);
            // The birth date is validated with the date-type validator before it is stored; an
            // invalid one leaves myBdate at its default.
            if (dDValidator.isValid(pid.DateTimeOfBirth.Time.GetAsDate()))
            {
                p.myBdate = pid.DateTimeOfBirth.Time.GetAsDate();
            }
            else
            {
                p.addValidationError("DateofBirth", dDValidator.ValidationError);
                p.requiredElements = false;
            }

            p.myID = pid.PatientID.IDNumber.Value;
            p.myGender = HHLPSSGender(pid.AdministrativeSex.Value);

            #region Deceased Patient Information
            p.DeceasedIndicator = pid.PatientDeathIndicator.Value;
            // The death date is read only when a death indicator is present, and the multi-birth
            // order below follows the same rule.
            if (!string.IsNullOrEmpty(pid.PatientDeathIndicator.Value))
            {
                p.DeceasedDate = pid.PatientDeathDateAndTime.Time.GetAsDate();
            }
            #endregion Deceased Patient Information

            p.EducationLevel = pid.GetPatientName(0).DegreeEgMD.Value;

            p.EmailAddress = pid.GetPhoneNumberHome(0).EmailAddress.Value;

            p.myAreaCode = pid.GetPhoneNumberHome(0).AreaCityCode.Value;//NOTE: AreaCityCode is Deprecated. Use AreaCode instead
            // The ?? falls back to the local number only when the telephone number is null, not
            // when it is an empty string.
            p.myPhoneNumber = pid.GetPhoneNumberHome(0).TelephoneNumber.Value ?? pid.GetPhoneNumberHome(0).LocalNumber.Value;

            p.EthnicityCode = pid.GetEthnicGroup(0).Text.Value;
            p.RaceCode = pid.GetRace(0).Text.Value;
            p.RaceList = getPatientRaces(pid);
            p.EthnicGroupList = getPatientEthnicGroups(pid);
            p.LanguageSpoken = pid.PrimaryLanguage.Identifier.Value;

            p.MedicaidNumber = pid.PatientAccountNumber.IDNumber.Value;
            // Both the Medicaid number and the medical record number come from the same PID
            // account number.
            p.MedicalRecordNumber = pid.PatientAccountNumber.IDNumber.Value;

            #region Multi-Birth
            p.MultipleBirthIndicator = pid.MultipleBirthIndicator.Value;
            if (!string.IsNullOrEmpty(pid.MultipleBirthIndicator.Value))
            {
                p.MultiBirthOrder = pid.BirthOrder.Value;
            }
            #endregion Multi-Birth

            p.NamePrefix = pid.GetPatientName(0).PrefixEgDR.Value;
            p.NameSuffix = pid.GetPatientName(0).SuffixEgJRorIII.Value;
            p.SocialSecurityNumber = pid.SSNNumberPatient.Value;
            p.RoleCode = patientRoleCode;
            p.ReligiousAffiliation = pid.Religion.Text.Value;
            p.StateIdentifier = pid.DriverSLicenseNumberPatient.LicenseNumber.Value;

            //addresses
            setAddresses(oru, ref p);
            //tests specimens
            setBloodLeadTest(oru, ref p);
            setProvider(oru, ref p);
            setGuardian(oru, ref p);
            setMedicalOrganization(oru, ref p);


            p.PatientNote = GetPatientNote(oru);
            return p;
        }

        /// <summary>
        /// Maps an administrative sex code case-insensitively: "f" gives "Female" and "M" gives
        /// "Male", while null, "U" or any other code gives "Unknown".
        /// </summary>
        public static string HHLPSSGender(string genderCode)
        {
            var gender = genderCode?.ToUpper() switch
            {
                "F" => "Female",
                "M" => "Male",
                "U" => "Unknown",
                _ => "Unknown",
            };
            return gender;
        }

        /// <summary>
        /// Returns one name DTO per PID name repetition, in message order; no repetitions gives an
        /// empty array.
        /// </summary>
        public static ELRPersonNameDTO[] getPatientNames(NHapi.Model.V251.Segment.PID pSeg)
        {
            ELRPersonNameDTO[] names = new ELRPersonNameDTO[pSeg.PatientNameRepetitionsUsed];
            NHapi.Model.V251.Datatype.XPN[] pidPatientName = pSeg.GetPatientName();

            int count = 0;
            foreach (NHapi.Model.V251.Datatype.XPN pidNameRecord in pidPatientName)
            {
                names[count] = new ELRPersonNameDTO() { NameRepresentationCode = pidNameRecord.NameRepresentationCode.Value, NameTypeCode = pidNameRecord.NameTypeCode.Value, PersonLastName = pidNameRecord.FamilyName.Surname.Value, PersonFirstName = pidNameRecord.GivenName.Value, PersonMiddleNameOrMiddleInitial = pidNameRecord.SecondAndFurtherGivenNamesOrInitialsThereof.Value, PersonNamePrefix = pidNameRecord.PrefixEgDR.Value, PersonNameSuffix = pidNameRecord.SuffixEgJRorIII.Value, PersonDegree = pidNameRecord.DegreeEgMD.Value };
                count++;
            }
            return names;
        }

        /// <summary>
        /// Pairs each ethnic group's identifier and text into a DTO, one per repetition; no
        /// repetitions gives an empty array.
        /// </summary>
        public static ELRPatientEthnicGroupDTO[] getPatientEthnicGroups(NHapi.Model.V251.Segment.PID pSeg)
        {
            NHapi.Model.V251.Datatype.CE[] pidEthnicGroup = pSeg.GetEthnicGroup();
            ELRPatientEthnicGroupDTO[] ethnicGroups = new ELRPatientEthnicGroupDTO[pSeg.EthnicGroupRepetitionsUsed];

            int count = 0;
            foreach (NHapi.Model.V251.Datatype.CE ethnicGroupRecord in pidEthnicGroup)
            {
                ethnicGroups[count] = new ELRPatientEthnicGroupDTO(ethnicGroupRecord.Identifier.Value, ethnicGroupRecord.Text.Value);
                count++;
            }
            return ethnicGroups;
        }

        /// <summary>
        /// Same shape as getPatientEthnicGroups, using the race repetitions with the identifier as
        /// CodeValue and the text as DisplayValue.
        /// </summary>
        public static ELRPatientRaceDTO[] getPatientRaces(NHapi.Model.V251.Segment.PID pSeg)
        {
            NHapi.Model.V251.Datatype.CE[] pidRace = pSeg.GetRace();
            ELRPatientRaceDTO[] races = new ELRPatientRaceDTO[pSeg.RaceRepetitionsUsed];

            int count = 0;
            foreach (NHapi.Model.V251.Datatype.CE raceRecord in pidRace)
            {
                races[count] = new ELRPatientRaceDTO { CodeValue = raceRecord.Identifier.Value, DisplayValue = raceRecord.Text.Value };
                count++;
            }
            return races;
        }

        /// <summary>
        /// Joins the first comment of each NTE in the first observation of the first order group,
        /// adding a space after each. Notes "A" and "B" give "A B ", no NTE gives an empty string,
        /// and a null comment adds only the space.
        /// </summary>
        public static string GetPatientNote(ORU_R01 oru)
        {
            int nteCount = oru.GetPATIENT_RESULT().GetORDER_OBSERVATION().GetOBSERVATION().NTERepetitionsUsed;
            string note = string.Empty;
            for (int i = 0; i < nteCount; i++)
            {
                note += oru.GetPATIENT_RESULT(0).GetORDER_OBSERVATION().GetOBSERVATION().GetNTE(i).GetComment(0).Value + " ";
            }

            return note;
        }
        #endregion get Patient details
    }
}
