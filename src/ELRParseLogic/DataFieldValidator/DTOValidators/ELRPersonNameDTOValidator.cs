/*
 * Validates an ELRPersonNameDTO, as an extension method, by walking ELRPersonNameDTO.Requirements
 * in list order. The first required name part that fails adds a parser error through
 * addValidationError, sets RequiredElements to false and returns false, so at most one error is
 * added per call.
 */
using DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;

namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator.DTOValidators
{
    static class ELRPersonNameDTOValidator
    {
        public static bool CheckFieldRequirements(this ELRPersonNameDTO dto)
        {


            foreach (RequiredFields field in ELRPersonNameDTO.Requirements)
            {
                switch (field)
                {
                    // Last and first names are checked separately, each only when its enum value
                    // is in the list.
                    case (RequiredFields.LastName):
                        RequiredDataValidator validator = new RequiredDataValidator();
                        if (!validator.isValid(dto.PersonLastName))
                        {
                            addValidationError(dto, "Last Name", validator.ValidationError);
                            dto.RequiredElements = false;
                            return false;
                        }
                        break;

                    case (RequiredFields.FirstName):
                        validator = new RequiredDataValidator();
                        if (!validator.isValid(dto.PersonFirstName))
                        {
                            addValidationError(dto, "First Name", validator.ValidationError);
                            dto.RequiredElements = false;
                            return false;
                        }
                        break;

                    default:
                        break;
                }
            }
            return true;
        }
        /// <summary>
        /// This is a public extension method, so other code can add errors to ParserErrors in the
        /// same "Field: name: message" form.
        /// </summary>
        static public void addValidationError(this ELRPersonNameDTO dto, string fieldName, string errorMessage)
        {
            dto.ParserErrors.Add("Field: " + fieldName + ": " + errorMessage);
        }
    }
}
