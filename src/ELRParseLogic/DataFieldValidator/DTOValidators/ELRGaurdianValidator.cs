/*
 * Checks an ELRGuardianDTO, as an extension method, against ELRGuardianDTO.requirementList. When
 * the guardian name requirement fails, it records a parser error, sets requiredElements to false
 * and stops with false; otherwise it returns true.
 */
using DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator;
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;

namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator.DTOValidators
{
    public static class ELRGaurdianValidator
    {
        public static bool CheckFieldRequirements(this ELRGuardianDTO dto)
        {
            foreach (RequiredFields field in ELRGuardianDTO.requirementList)
            {
                switch (field)
                {
                    case RequiredFields.GuardianName:
                        RequiredDataValidator validator = new RequiredDataValidator();
                        // Fails only when both the last and the first name fail validation; a
                        // guardian with just one of the two passes.
                        if (!validator.isValid(dto.LastName) && !validator.isValid(dto.FirstName)                          
                            )
                        {
                            addValidationError(dto, "Guardian Name", validator.ValidationError);
                            dto.requiredElements = false;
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
        /// Appends messages shaped like "Field: Guardian Name: " followed by the validator's error
        /// text.
        /// </summary>
        static private void addValidationError(ELRGuardianDTO dto, string fieldName, string errorMessage)
        {
            dto.parserErrors.Add("Field: " + fieldName + ": " + errorMessage);
        }
    }
}
