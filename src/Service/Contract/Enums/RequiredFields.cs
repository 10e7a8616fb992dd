namespace DALRIVIK.Lead.HHLPSS.Service.Contract.Enums
{
    /// <summary>
    /// Fields that a configuration can require; the numbers are the codes that
    /// ParseUtils.getCodeList reads.
    /// </summary>
    public enum RequiredFields
    {
        LastName = 1,
        FirstName = 2,
        BirthDate = 3,
        PatientAddress = 4,
        Guardian = 5,
        Provider = 6,
        BloodTestSampleType = 7,
        BloodTestResult = 8,
        BloodTestDateTested = 9,
        Address = 10,
        GuardianName = 11,
        OrderingProvider = 12,
        CollectionDate = 13,
        SpecimenSource = 14,
        SpecimenResult = 15
    }
}
