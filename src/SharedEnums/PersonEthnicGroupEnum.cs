namespace DALRIVIK.Lead.HHLPSS.SharedEnums
{
    /// <summary>
    /// Ethnicity vocabulary ids; ParseUtils.GetVocabularyEnumText turns each name into the text
    /// that CodedElementHelper matches, e.g. "Not Spanish Origin".
    /// </summary>
    public enum PersonEthnicGroupEnum
    {
        Hispanic = 2958,
        NotSpanishOrigin = 2959,
        Unknown = 2960,
        NotReported = 2961
    }
}
