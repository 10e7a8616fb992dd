namespace DALRIVIK.Lead.HHLPSS.Service.Contract
{
    /// <summary>
    /// The system's vocabulary lookups; the parsers declare it but call none of it.
    /// </summary>
    public interface IVocabularyService
    {
    }
}
