/*
 * Checks an ELRAddressDTO, as an extension method, against the required fields listed in the
 * shared ELRAddressDTO.requirementList. A failed check sets the DTO's requiredElements flag to
 * false and returns false at once; no parser error text is recorded here.
 */
using DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;

namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator.DTOValidators
{
    public static class ELRAddressDTOValidator
    {
        public static bool CheckFieldRequirements(this ELRAddressDTO item)
        {

            // List entries other than Address reach the default case and are skipped, so an empty
            // list passes.
            foreach (RequiredFields field in ELRAddressDTO.requirementList)
            {
                switch(field){

                    case RequiredFields.Address:
                        RequiredDataValidator validator = new RequiredDataValidator();
                        if (!validator.isValid(item.myAddressText) ||
                            !validator.isValid(item.myCityName) ||
                            !validator.isValid(item.myState)
                            )
                        {
                            item.requiredElements = false;
                            return false;
                        }
                        break;

                    default:
                        break;
                }
            }
            return true;
        }
    }
}
