namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR
{
    /// <summary>
    /// One ethnic group as the report gives it (PID-22).
    /// </summary>
    public class ELRPatientEthnicGroupDTO
    {
        public ELRPatientEthnicGroupDTO(string codeValue, string displayValue)
        {
            CodeValue = codeValue;
            DisplayValue = displayValue;
        }

        public string CodeValue { get; set; }
        public string DisplayValue { get; set; }

        /// <summary>
        /// The text of an HL7 table 0189 code: H "Hispanic", N "Non-Hispanic", U "Unknown"; any
        /// other or no code gives "Not Coded", which no vocabulary text contains.
        /// </summary>
        public string EthnicGroupDescription()
        {
            switch (CodeValue?.ToUpper())
            {
                case "H":
                    return "Hispanic";
                case "N":
                    return "Non-Hispanic";
                case "U":
                    return "Unknown";
                default:
                    return "Not Coded";
            }
        }
    }
}
