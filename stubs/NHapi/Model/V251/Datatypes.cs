// Stands in for NHapi's HL7 2.5.1 data types, which no registry here serves: only what the
// parsers call. Part numbers are the standard's component numbers.
using NHapi.Base.Model;

namespace NHapi.Model.V251.Datatype
{
    public class ST : GenericPrimitive { }

    public class NM : GenericPrimitive { }

    public class CE : CodedElement { }

    public class CWE : CodedElement { }

    /// <summary>
    /// NHapi's SN also has components 3 and 4, the separator or suffix and the second number. This
    /// stub exposes only the first two, so the second number of a range cannot be read here.
    /// </summary>
    public class SN : AbstractComposite
    {
        public GenericPrimitive Comparator => Part<GenericPrimitive>(1);
        public NM Num1 => Part<NM>(2);
    }

    public class TS : AbstractComposite
    {
        public TSComponent Time => Part<TSComponent>(1);
    }

    public class CX : AbstractComposite
    {
        public ST IDNumber => Part<ST>(1);
    }

    public class FN : AbstractComposite
    {
        public ST Surname => Part<ST>(1);
    }

    public class XPN : AbstractComposite
    {
        public FN FamilyName => Part<FN>(1);
        public ST GivenName => Part<ST>(2);
        public ST SecondAndFurtherGivenNamesOrInitialsThereof => Part<ST>(3);
        public ST SuffixEgJRorIII => Part<ST>(4);
        public ST PrefixEgDR => Part<ST>(5);
        public GenericPrimitive DegreeEgMD => Part<GenericPrimitive>(6);
        public GenericPrimitive NameTypeCode => Part<GenericPrimitive>(7);
        public GenericPrimitive NameRepresentationCode => Part<GenericPrimitive>(8);
    }

    public class XCN : AbstractComposite
    {
        public ST IDNumber => Part<ST>(1);
        public FN FamilyName => Part<FN>(2);
        public ST GivenName => Part<ST>(3);
        public ST SecondAndFurtherGivenNamesOrInitialsThereof => Part<ST>(4);
        public ST SuffixEgJRorIII => Part<ST>(5);
        public ST PrefixEgDR => Part<ST>(6);
        public GenericPrimitive DegreeEgMD => Part<GenericPrimitive>(7);
    }

    public class SAD : AbstractComposite
    {
        public ST StreetOrMailingAddress => Part<ST>(1);
    }

    public class XAD : AbstractComposite
    {
        public SAD StreetAddress => Part<SAD>(1);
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
        public ST TelephoneNumber => Part<ST>(1);
        public ST EmailAddress => Part<ST>(4);
        public NM AreaCityCode => Part<NM>(6);
        public NM LocalNumber => Part<NM>(7);
    }

    public class XON : AbstractComposite
    {
        public ST OrganizationName => Part<ST>(1);
        public NM IDNumber => Part<NM>(3);
    }

    public class EI : AbstractComposite
    {
        public ST EntityIdentifier => Part<ST>(1);
    }

    public class DLN : AbstractComposite
    {
        public ST LicenseNumber => Part<ST>(1);
    }

    public class SPS : AbstractComposite
    {
        public CWE SpecimenSourceNameOrCode => Part<CWE>(1);
        public GenericPrimitive SpecimenCollectionMethod => Part<GenericPrimitive>(3);
    }
}
