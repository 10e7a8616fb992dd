using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
using DALRIVIK.Lead.HHLPSS.SharedEnums;
using System;
using System.Linq;

namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities
{
    public static class CodedElementHelper
    {
        private static string removeSpaces(string txt)
        {
            return txt.Replace(" ", "");
        }

        /// <summary>
        /// Returns the enum value of the first description that contains the ELR text. If none
        /// does, it checks the literal "NON-HISPANIC" and then the display value. It falls back to
        /// 2961.
        /// </summary>
        public static int HHLPSSVocabValue(this ELRPatientEthnicGroupDTO dto)
        {
            //we hardcode this because "non-hispanic" is a seperate entry in vocab enum option 
            //but also counts as part of the "not spanish origin" enum option
            //so we needed a way to go get this option.  Also enum description key must be kept a certain way for legacy to work!
            int non_hispanic = (int)PersonEthnicGroupEnum.NotSpanishOrigin;
            int nBestMatch = (int)PersonEthnicGroupEnum.NotReported;  //not reported as a fall back default

            string strDesc = dto.EthnicGroupDescription();
            // Enum.GetValues yields values in ascending order, so when the text appears in several
            // descriptions, the lowest value wins.
            foreach (int value in Enum.GetValues(typeof(PersonEthnicGroupEnum)))  //grab every option and check if anything matches coded ELR element
            {
                string desc = ParseUtils.GetVocabularyEnumText(typeof(PersonEthnicGroupEnum), value.ToString());
                // This is a case-sensitive substring test. "Hispanic" would match any description
                // that contains it, whatever precedes it.
                if (desc.Contains(strDesc))
                {
                    return value;
                }
            }
            // This check runs only after the description scan finds nothing. The ToUpper makes it
            // ignore case.
            if (strDesc.ToUpper()=="NON-HISPANIC")
            { 
                return non_hispanic; 
            }
            if (dto.DisplayValue != null)
            { 
                foreach (int value in Enum.GetValues(typeof(PersonEthnicGroupEnum))) //check 2nd property of coded element even its less uniformly populated, removing spaces for safety
                {
                    string desc = ParseUtils.GetVocabularyEnumText(typeof(PersonEthnicGroupEnum), value.ToString());
                    // Spaces are removed only from the display value, not from the descriptions.
                    // For example, "Not Hispanic" becomes "NotHispanic" and matches only a
                    // description written without spaces.
                    if (desc.Contains(removeSpaces(dto.DisplayValue)))
                    {
                        return value;
                    }
                }
            }
            return nBestMatch;//default value   
        }        

        /// <summary>
        /// Works as the ethnic group one, without the Non-Hispanic check: the first race text that
        /// contains the description, then the display value, else 3915 (Unknown).
        /// </summary>
        public static int HHLPSSVocabValue(this ELRPatientRaceDTO dto)
        {
            int unknown = (int)PersonRaceEnum.Unknown;
            return firstContaining(typeof(PersonRaceEnum), dto.RaceDescription())
                ?? (dto.DisplayValue != null ? firstContaining(typeof(PersonRaceEnum), removeSpaces(dto.DisplayValue)) : null)
                ?? unknown;
        }

        private static int? firstContaining(Type vocabulary, string text)
        {
            foreach (int value in Enum.GetValues(vocabulary))
            {
                if (ParseUtils.GetVocabularyEnumText(vocabulary, value.ToString()).Contains(text))
                {
                    return value;
                }
            }
            return null;
        }
    }

   
}
