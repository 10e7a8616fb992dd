// Stands in for NHapi's HL7 2.3.1 segments, which no registry here serves: only what the parsers
// call. Field numbers are the standard's.
using NHapi.Base.Model;
using NHapi.Model.V231.Datatype;

namespace NHapi.Model.V231.Segment
{
    public class PID : AbstractSegment
    {
        public CX PatientID => Get<CX>(2);
        public CX GetPatientIdentifierList(int i) => Get<CX>(3, i);
        public CX[] GetPatientIdentifierList() => All<CX>(3);
        public CX GetAlternatePatientIDPID(int i) => Get<CX>(4, i);
        public XPN GetPatientName(int i) => Get<XPN>(5, i);
        public XPN[] GetPatientName() => All<XPN>(5);
        public int PatientNameRepetitionsUsed => Count(5);
        public TS DateTimeOfBirth => Get<TS>(7);
        public GenericPrimitive Sex => Get<GenericPrimitive>(8);
        public CE GetRace(int i) => Get<CE>(10, i);
        public CE[] GetRace() => All<CE>(10);
        public int RaceRepetitionsUsed => Count(10);
        public XAD[] GetPatientAddress() => All<XAD>(11);
        public int PatientAddressRepetitionsUsed => Count(11);
        public XTN GetPhoneNumberHome(int i) => Get<XTN>(13, i);
        public XTN[] GetPhoneNumberHome() => All<XTN>(13);
        public int PhoneNumberHomeRepetitionsUsed => Count(13);
        public XTN[] GetPhoneNumberBusiness() => All<XTN>(14);
        public int PhoneNumberBusinessRepetitionsUsed => Count(14);
        public CE PrimaryLanguage => Get<CE>(15);
        public CE Religion => Get<CE>(17);
        public CX PatientAccountNumber => Get<CX>(18);
        public ST SSNNumberPatient => Get<ST>(19);
        public DLN DriverSLicenseNumberPatient => Get<DLN>(20);
        public CE GetEthnicGroup(int i) => Get<CE>(22, i);
        public CE[] GetEthnicGroup() => All<CE>(22);
        public int EthnicGroupRepetitionsUsed => Count(22);
        public GenericPrimitive MultipleBirthIndicator => Get<GenericPrimitive>(24);
        public GenericPrimitive BirthOrder => Get<GenericPrimitive>(25);
        public TS PatientDeathDateAndTime => Get<TS>(29);
        public GenericPrimitive PatientDeathIndicator => Get<GenericPrimitive>(30);
    }

    public class NK1 : AbstractSegment
    {
        public XPN GetName(int i) => Get<XPN>(2, i);
        public CE Relationship => Get<CE>(3);
        public XAD GetAddress(int i) => Get<XAD>(4, i);
        public XTN GetPhoneNumber(int i) => Get<XTN>(5, i);
    }

    public class ORC : AbstractSegment
    {
        public XCN GetOrderingProvider(int i) => Get<XCN>(12, i);
        public XON GetOrderingFacilityName(int i) => Get<XON>(21, i);
        public XAD GetOrderingFacilityAddress(int i) => Get<XAD>(22, i);
        public XTN GetOrderingFacilityPhoneNumber(int i) => Get<XTN>(23, i);
        public XAD GetOrderingProviderAddress(int i) => Get<XAD>(24, i);
    }

    public class OBR : AbstractSegment
    {
        public EI FillerOrderNumber => Get<EI>(3);
        public TS ObservationDateTime => Get<TS>(7);
        public XCN[] GetCollectorIdentifier() => All<XCN>(10);
        public SPS SpecimenSource => Get<SPS>(15);
        public XCN GetOrderingProvider(int i) => Get<XCN>(16, i);
        public XTN GetOrderCallbackPhoneNumber(int i) => Get<XTN>(17, i);
        public CE ProcedureCode => Get<CE>(44);
    }

    /// <summary>
    /// NHapi types OBX-5 from whatever 2.3.1 data type OBX-2 names, so an NM value there comes back
    /// as NM. In this stub it reads as ST.
    /// </summary>
    public class OBX : AbstractSegment
    {
        public GenericPrimitive ValueType => Get<GenericPrimitive>(2);
        public CE ObservationIdentifier => Get<CE>(3);

        /// <summary>
        /// Typed by OBX-2: SN, CE or TX; anything else reads as ST.
        /// </summary>
        public Varies GetObservationValue(int i) => new Varies(ValueType.Value switch
        {
            "SN" => Get<SN>(5, i),
            "CE" => Get<CE>(5, i),
            "TX" => Get<TX>(5, i),
            _ => Get<ST>(5, i)
        });

        public CE Units => Get<CE>(6);
        public TS DateTimeOfTheObservation => Get<TS>(14);
        public CE ProducerSID => Get<CE>(15);
        public CE GetObservationMethod(int i) => Get<CE>(17, i);
    }

    public class NTE : AbstractSegment
    {
        public GenericPrimitive GetComment(int i) => Get<GenericPrimitive>(3, i);
    }
}
