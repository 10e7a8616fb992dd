namespace DALRIVIK.Lead.HHLPSS.Service.Contract.Common
{
    /// <summary>
    /// A vocabulary id with its display text.
    /// </summary>
    public class IdDescriptionDTO
    {
        public int? Id { get; set; }
        public string Description { get; set; }

        public static IdDescriptionDTO Create(int? id, string description)
        {
            return new IdDescriptionDTO() { Id = id, Description = description };
        }
    }

    /// <summary>
    /// A value kept as the code the sender gave.
    /// </summary>
    public class CodedValueDTO
    {
        public string CodedValue { get; set; }
    }
}
