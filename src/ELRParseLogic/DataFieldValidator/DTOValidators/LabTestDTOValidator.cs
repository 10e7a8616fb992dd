/*
 * Validates a LabTestDTO, as an extension method, against the fields listed in
 * LabTestDTO.Requirements. Entries are checked in list order. The first failure adds an error
 * through the DTO's addValidationError, sets requiredElements to false and returns false. Unlisted
 * or unknown entries are ignored, and a list where every check passes returns true.
 */
using DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.ELR;
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;
using DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator;

namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator.DTOValidators
{
    static class LabTestDTOValidator
    {
        public static bool CheckFieldRequirements(this LabTestDTO dto)
        {
            // The order of entries in Requirements decides which failing field is the one
            // reported, since the loop stops at the first failure.
            foreach (RequiredFields field in LabTestDTO.Requirements)
            {
                switch (field)
                {
                    // Each case creates its own RequiredDataValidator, so the ValidationError it
                    // reports comes from that field's check alone.
                    case RequiredFields.OrderingProvider:
                        RequiredDataValidator validator = new RequiredDataValidator();
                        if (!validator.isValid(dto.myProvider))
                        {
                            dto.addValidationError("Ordering Provider", validator.ValidationError);
                            dto.requiredElements = false;
                            return false;
                        }
                        break;

                    case RequiredFields.CollectionDate:
                        // The collection date is validated as a date, using the DataDate type,
                        // against TieredDate.
                        validator = new RequiredDataValidator(ValidationDataType.DataDate);
                        if (!validator.isValid(dto.TieredDate))
                        {
                            dto.addValidationError("Collection Date", validator.ValidationError);
                            dto.requiredElements = false;
                            return false;
                        }
                        break;

                    // Specimen Source is checked by validating the value of TestMethod.
                    case RequiredFields.SpecimenSource:
                        validator = new RequiredDataValidator();
                        if (!validator.isValid(dto.TestMethod))
                        {
                            dto.addValidationError("Specimen Source", validator.ValidationError);
                            dto.requiredElements = false;
                            return false;
                        }
                        break;

                    // Specimen Result is checked on the text form of the result, TestResultString.
                    case RequiredFields.SpecimenResult:
                        validator = new RequiredDataValidator();
                        if (!validator.isValid(dto.TestResultString))
                        {
                            dto.addValidationError("Specimen Result", validator.ValidationError);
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
    }
}
