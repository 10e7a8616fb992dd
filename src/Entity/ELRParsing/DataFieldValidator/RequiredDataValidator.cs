/*
 * Checks that a field holds a value: a date other than DateTime.MinValue, or a non-empty string.
 * isValid returns true only in those two cases. A null argument, a wrong type or an empty value
 * returns false and leaves a message in ValidationError. Any data type other than date and string
 * returns false with no message.
 */
using System;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator;

namespace DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator
{
    public class RequiredDataValidator : DataFieldValidatorBase
    {
        private string errorMsg;

        public string ValidationError
        {
            get { return errorMsg; }
            set { errorMsg = value; }
        }

        public RequiredDataValidator()
        {
            MyValidationType = ValidatorType.RequiredData;
            MyValidationDataType = ValidationDataType.DataString;
            errorMsg = "";
        }


        /// <summary>
        /// Unlike the parameterless constructor, this one leaves errorMsg null until isValid
        /// records a failure.
        /// </summary>
        public RequiredDataValidator(ValidationDataType vdt)
        {
            MyValidationType = ValidatorType.RequiredData;
            MyValidationDataType = vdt;
        }

        public override bool isValid(object dataObject)
        {
            bool retVal = false;
            if (dataObject != null)
            {
                switch (MyValidationDataType)
                {
                    case ValidationDataType.DataDate:
                        try
                        {
                            // Unboxing throws for anything but a boxed DateTime, such as a date
                            // held as a string, and the catch stores the exception's message.
                            DateTime dt = (DateTime)dataObject;
                            // DateTime.MinValue counts as an unset date, since a DateTime cannot
                            // be null.
                            if (dt != DateTime.MinValue)
                            {
                                retVal = true;
                            }
                            else
                            {
                                errorMsg = "Date value is null or uninitialized.";
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMsg = ex.Message;
                        }
                        break;
                    case ValidationDataType.DataString:
                        try
                        {
                           
                            string dt = (string)dataObject;
                            // dataObject is already known to be non-null, so this is true for any
                            // string of length one or more, including " "; only an empty string
                            // reaches the else.
                            if (dt != "" || !String.IsNullOrEmpty(dt))
                            {
                                retVal = true;
                            }
                            else
                            {
                                errorMsg = "String value is null, empty, or uninitialized.";
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMsg = ex.Message;
                        }
                        break;
                }
            }
            else
            {
                errorMsg = "Null object error.";
            }
            return retVal;
        }
    }
}
