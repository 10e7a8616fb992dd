namespace DALRIVIK.Lead.HHLPSS.Service.Contract.Enums
{
    /// <summary>
    /// HL7 versions the message parsers handle.
    /// </summary>
    public enum HL7MessageVersion
    {
        VERSION_231,
        VERSION_251,
        VERSION_UNSUPPORTED
    }

    public static class EnumFormatters
    {
        /// <summary>
        /// Maps an MSH-12 version string to its enum value; anything but "2.3.1" and "2.5.1" is
        /// unsupported.
        /// </summary>
        public static HL7MessageVersion ParseVersionString(string version)
        {
            switch (version)
            {
                case "2.3.1":
                    return HL7MessageVersion.VERSION_231;
                case "2.5.1":
                    return HL7MessageVersion.VERSION_251;
                default:
                    return HL7MessageVersion.VERSION_UNSUPPORTED;
            }
        }
    }
}
