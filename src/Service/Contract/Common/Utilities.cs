using System.Text.RegularExpressions;

namespace DALRIVIK.Lead.HHLPSS.Service.Contract.Common
{
    public static class Utilities
    {
        /// <summary>
        /// True for a US social security number of nine digits, written plain or as ###-##-####,
        /// whose area is not 000, 666 or 9xx, group not 00 and serial not 0000.
        /// </summary>
        public static bool IsValidSSN(string ssn)
        {
            return ssn != null && Regex.IsMatch(ssn, @"^(?!000|666|9)\d{3}(-?)(?!00)\d{2}\1(?!0000)\d{4}$");
        }
    }
}
