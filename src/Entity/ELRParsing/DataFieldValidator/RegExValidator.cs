using System;
using System.Text.RegularExpressions;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator;

namespace DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator
{
    /// <summary>
    /// Passes a string when the pattern matches anywhere in it. An unanchored pattern accepts a
    /// string that only partly matches.
    /// </summary>
    public class RegExValidator : DataFieldValidatorBase
    {

        /// <summary>
        /// Never cleared by isValid, so after a later success it can still hold an earlier failure
        /// message.
        /// </summary>
        private string errorMsg;  // Error Msg string

        /**
          Some Error Messages
          - "String value (assigned Pattern) does not match Pattern (inputString)"
          - "String value is null, empty, or uninitialized.";
        **/

        private string PATTERN;  // Regular Expression to search for
        private Regex Pattern_Regex; // Regular Expression Object

        public string ValidationError
        {
            get { return errorMsg; }
            set { errorMsg = value; }
        }

        public RegExValidator()
        {
            MyValidationType = ValidatorType.ValidData;
            MyValidationDataType = ValidationDataType.DataString;
            errorMsg = "";
            // This character class matches a single letter, whitespace or '|' character, so any
            // string that holds one of them passes.
            PATTERN = @"[a-z|A-Z|\s|\b]";
            Pattern_Regex = new Regex(PATTERN);
        }

        /**
         * RegexValidator
         * @regex - Regex Pattern to search for
         * 
         * Constructor for the class. Sets the Valid Data Validator Type, the DataString
         * validation type, error message to a default empty string, the PATTERN to the input
         * string along with setting the regex expression.
         * 
         * This constructor class will set the errorMsg there regex is not valid.
         * 
         * It will not throw an exception as errors are not critical.
         * 
         * Think of this more as a "warning" for the use.
         * 
         */
        public RegExValidator(string regex)
        {
            // An invalid pattern leaves Pattern_Regex null and only sets errorMsg. Each later
            // isValid then fails through the catch, with a NullReferenceException message.
            MyValidationType = ValidatorType.ValidData;
            MyValidationDataType = ValidationDataType.DataString;
            errorMsg = "";
            PATTERN = regex;
            try
            {
                Pattern_Regex = new Regex(PATTERN);
            }
            catch (Exception ex)
            {
                errorMsg = "Input pattern not valid regular expression: " +
                        ex.Message;
            }
        }

        /**************************Helper Methods*************************************/

        /**
         * PatternMatch
         * @inputString - String to compare regex to
         *  
         * Helper method to execute the regular expression
         * returns a boolean value.
         */
        private bool PatternMatch(string inputString)
        {
            // IsMatch runs before the empty check, so a pattern that matches the empty string
            // still cannot pass "".
            if (!Pattern_Regex.IsMatch(inputString) || inputString == "")
            {
                return false;
            }
            return true;
        }

        /**
         * isValid
         * @dataObject - OBJECT to validate
         * 
         * Inherited object for the abstract class DataFieldValidatorBase.
         * Its is importaint that
         * you create a new class to run multiple validations. Validators are 
         * relativly low weight, and its better to create a new validator.
         * 
         * This check the input dataObject ot see if its a valid STRING sent along
         * the current expression validator.
         * 
         */
        public override bool isValid(object dataObject)
        {
            bool retVal = false;  // result;
            if (dataObject != null)
            {
                // Only DataString is handled. Any other data type returns false and leaves
                // errorMsg unchanged.
                switch (MyValidationDataType)
                {

                    case ValidationDataType.DataString:
                        try
                        {
                            // A value that is not a string throws InvalidCastException, which the
                            // catch below turns into errorMsg.
                            string inputString = (string)dataObject;
                            // dataObject is already non-null, so this test rejects only the empty
                            // string.
                            if (inputString != "" ||
                                !String.IsNullOrEmpty(inputString))
                            {
                                if (PatternMatch(inputString))
                                {
                                    retVal = true;
                                }
                                else
                                {
                                    retVal = false;
                                    errorMsg = "String value (" + PATTERN +
                                        ") does not match Pattern (" + inputString
                                        + ")";
                                }

                            }
                            else
                            {
                                errorMsg = "String value is null, empty, or " +
                                    "uninitialized.";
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
