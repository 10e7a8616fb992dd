/*
 * Holds the two settings every field validator shares, the kind of check and the data type it
 * expects; derived isValid methods switch on the data type.
 */
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator;

namespace DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator
{
    public abstract class DataFieldValidatorBase
    {
        private ValidatorType myVType;
        private ValidationDataType myDataType;

        public ValidatorType MyValidationType
        {
            get { return myVType; }
            set { myVType = value; }
        }
        public ValidationDataType MyValidationDataType
        {
            get { return myDataType; }
            set { myDataType = value; }
        }
        
        public abstract bool isValid ( object dataObject);
    }
}
