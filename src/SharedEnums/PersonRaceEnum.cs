namespace DALRIVIK.Lead.HHLPSS.SharedEnums
{
    /// <summary>
    /// Race vocabulary ids; ParseUtils.GetVocabularyEnumText turns each name into the text that
    /// CodedElementHelper matches, e.g. "Black Or African American".
    /// </summary>
    public enum PersonRaceEnum
    {
        AmericanIndianOrAlaskaNative = 3909,
        Asian = 3910,
        BlackOrAfricanAmerican = 3911,
        NativeHawaiianOrOtherPacificIslander = 3912,
        White = 3913,
        OtherRace = 3914,
        Unknown = 3915
    }
}
