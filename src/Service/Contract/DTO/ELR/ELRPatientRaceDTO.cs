namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR
{
    /// <summary>
    /// One race as the report gives it (PID-10).
    /// </summary>
    public class ELRPatientRaceDTO
    {
        public string CodeValue { get; set; }
        public string DisplayValue { get; set; }

        /// <summary>
        /// The vocabulary text of a CDC race code (HL7 table 0005), e.g. "2106-3" gives "White";
        /// any other code gives "Not Coded", which no vocabulary text contains.
        /// </summary>
        public string RaceDescription()
        {
            switch (CodeValue)
            {
                case "1002-5":
                    return "American Indian Or Alaska Native";
                case "2028-9":
                    return "Asian";
                case "2054-5":
                    return "Black Or African American";
                case "2076-8":
                    return "Native Hawaiian Or Other Pacific Islander";
                case "2106-3":
                    return "White";
                case "2131-1":
                    return "Other Race";
                default:
                    return "Not Coded";
            }
        }
    }
}
