// Stands in for NHapi's HL7 2.3.1 data types, which no registry here serves: only what the
// parsers call. Part numbers are the standard's component numbers.
using NHapi.Base.Model;

namespace NHapi.Model.V231.Datatype
{
    public class ST : GenericPrimitive { }

    public class TX : GenericPrimitive { }

    public class CE : CodedElement { }

    /// <summary>
    /// NHapi's SN also has components 3 and 4, the separator or suffix and the second number. This
    /// stub exposes only the first two, so only the comparator and the first number of a value can
    /// be read here.
    /// </summary>
    public class SN : AbstractComposite
    {
        public GenericPrimitive Comparator => Part<GenericPrimitive>(1);
        public GenericPrimitive Num1 => Part<GenericPrimitive>(2);
    }

    public class TS : AbstractComposite
    {
        public TSComponent TimeOfAnEvent => Part<TSComponent>(1);
    }

    public class HD : AbstractComposite
    {
        public GenericPrimitive NamespaceID => Part<GenericPrimitive>(1);
        public GenericPrimitive UniversalID => Part<GenericPrimitive>(2);
    }

    public class CX : AbstractComposite
    {
        public ST ID => Part<ST>(1);
        public GenericPrimitive IdentifierTypeCode => Part<GenericPrimitive>(5);
        public HD AssigningFacility => Part<HD>(6);
    }

    public class FN : AbstractComposite
    {
        public ST FamilyName => Part<ST>(1);
    }

    public class XPN : AbstractComposite
    {
        public FN FamilyLastName => Part<FN>(1);
        public ST GivenName => Part<ST>(2);
        public ST MiddleInitialOrName => Part<ST>(3);
        public ST SuffixEgJRorIII => Part<ST>(4);
        public ST PrefixEgDR => Part<ST>(5);
        public GenericPrimitive DegreeEgMD => Part<GenericPrimitive>(6);
        public GenericPrimitive NameTypeCode => Part<GenericPrimitive>(7);
        public GenericPrimitive NameRepresentationCode => Part<GenericPrimitive>(8);
    }

    public class XCN : AbstractComposite
    {
        public ST IDNumber => Part<ST>(1);
        public FN FamilyLastName => Part<FN>(2);
        public ST GivenName => Part<ST>(3);
        public ST MiddleInitialOrName => Part<ST>(4);
        public ST SuffixEgJRorIII => Part<ST>(5);
        public ST PrefixEgDR => Part<ST>(6);
        public GenericPrimitive DegreeEgMD => Part<GenericPrimitive>(7);
    }

    public class XAD : AbstractComposite
    {
        public ST StreetAddress => Part<ST>(1);
        public ST OtherDesignation => Part<ST>(2);
        public ST City => Part<ST>(3);
        public ST StateOrProvince => Part<ST>(4);
        public ST ZipOrPostalCode => Part<ST>(5);
        public GenericPrimitive AddressType => Part<GenericPrimitive>(7);
        public GenericPrimitive CountyParishCode => Part<GenericPrimitive>(9);
        public GenericPrimitive CensusTract => Part<GenericPrimitive>(10);
    }

    public class XTN : AbstractComposite
    {
        public GenericPrimitive TelecommunicationUseCode => Part<GenericPrimitive>(2);
        public GenericPrimitive TelecommunicationEquipmentType => Part<GenericPrimitive>(3);
        public ST EmailAddress => Part<ST>(4);
        public GenericPrimitive CountryCode => Part<GenericPrimitive>(5);
        public GenericPrimitive AreaCityCode => Part<GenericPrimitive>(6);
        public GenericPrimitive PhoneNumber => Part<GenericPrimitive>(7);
        public GenericPrimitive Extension => Part<GenericPrimitive>(8);
    }

    public class XON : AbstractComposite
    {
        public ST OrganizationName => Part<ST>(1);
        public GenericPrimitive IDNumber => Part<GenericPrimitive>(3);
    }

    public class EI : AbstractComposite
    {
        public ST EntityIdentifier => Part<ST>(1);
    }

    public class DLN : AbstractComposite
    {
        public ST DriverSLicenseNumber => Part<ST>(1);
    }

    public class SPS : AbstractComposite
    {
        public CE SpecimenSourceNameOrCode => Part<CE>(1);
        public TX Freetext => Part<TX>(3);
    }
}
