/*
 * Checks a value passed to isValid against a value fixed at construction, using one of five
 * comparison operators and a data type that decides how both values are cast. isValid rejects
 * null, unboxes the argument to the configured type and hands it to compareValues. compareValues
 * casts the stored value the same way and applies the operator with the stored value on the left.
 * Any exception raised along the way is caught and turned into a message in ValidationError, so
 * callers get false instead of an exception. A successful call leaves any earlier message in
 * place.
 */
using System;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator;

namespace DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator
{
    public class CompareValidator : DataFieldValidatorBase
    {

        /// <summary>
        /// The stored value is always the left operand: with a stored 5 and LessThan, isValid(7)
        /// tests 5 &lt; 7 and returns true, while isValid(3) tests 5 &lt; 3 and returns false.
        /// </summary>
        public enum CompareOperator
        {
            EqualTo,
            LessThan,
            LessThanEqual,
            GreaterThan,
            GreaterThanEqual
        }
        /// <summary>
        /// This is cast in compareValues to the same type as the argument, so it must be boxed as
        /// exactly that type.
        /// </summary>
        private object validationObject;
        private object compareObject;
        private CompareOperator oper;

        /// <summary>
        /// Set to empty by the constructor and overwritten only on a null argument or an exception;
        /// a comparison that simply comes out false leaves it unchanged.
        /// </summary>
        private string errorMsg;

        public string ValidationError
        {
            get { return errorMsg; }
            set { errorMsg = value; }
        }

        /// <summary>
        /// dataType picks the cast applied to both values; for example, DataInteger needs boxed
        /// ints on both sides, and a boxed long or double fails to unbox.
        /// </summary>
        public CompareValidator(object valObj, ValidationDataType dataType, CompareOperator compOperator)
        {
            validationObject = valObj;
            MyValidationDataType = dataType;
            oper = compOperator;
            errorMsg = "";

        }

        /// <summary>
        /// Returns false for any data type not handled below, and for any operator a branch does
        /// not match, through the break and the final return.
        /// </summary>
        private bool compareValues(object compObj)
        {
            switch (MyValidationDataType)
            {
                // ProperName and DataString share the same string comparison.
                case ValidationDataType.ProperName:
                case ValidationDataType.DataString:
                    switch (oper)
                    {
                        case CompareOperator.EqualTo:
                            return ((string)validationObject).Equals((string)compObj);
                            
                        // Ordering uses CompareTo, which compares by the current culture, while
                        // EqualTo and the equal half of the inclusive operators use Equals, which
                        // compares ordinally.
                        case CompareOperator.GreaterThan:
                            if (((string)validationObject).CompareTo((string)compObj)>0) 
                            { 
                                return true;
                            }
                            return false;
                        case CompareOperator.LessThan:
                            if (((string)validationObject).CompareTo((string)compObj)<0) 
                            { 
                                return true; 
                            }
                            return false;
                        // Inclusive operators run the strict CompareTo test first and then an
                        // Equals test; either one passing gives true.
                        case CompareOperator.GreaterThanEqual:
                            if (((string)validationObject).CompareTo((string)compObj)>0)
                            {
                                return true;
                            }
                            if (((string)validationObject).Equals((string)compObj)) 
                            {
                                return true;
                            }
                            return false;
                        case CompareOperator.LessThanEqual:
                            if (((string)validationObject).CompareTo((string)compObj)<0)
                            {
                                return true;
                            }
                            if (((string)validationObject).Equals((string)compObj))
                            {
                                return true;
                            }
                            return false;
                    }
                    break;

                // DateTime comparisons use tick values, so two dates that differ only in time of
                // day are not EqualTo.
                case ValidationDataType.DataDate:
                    switch (oper)
                    {
                        case CompareOperator.EqualTo:
                            return ((DateTime)validationObject).Equals((DateTime)compObj);
                        case CompareOperator.GreaterThan:
                            if (((DateTime)validationObject).CompareTo((DateTime)compObj)>0) 
                            {
                                return true;
                            }
                            return false;
                        case CompareOperator.LessThan:
                            if (((DateTime)validationObject).CompareTo((DateTime)compObj) < 0) 
                            {
                                return true;
                            }
                            return false;
                        case CompareOperator.GreaterThanEqual:
                            if (((DateTime)validationObject).CompareTo((DateTime)compObj)>0)
                            {
                                return true;
                            }
                            if (((DateTime)validationObject).Equals((DateTime)compObj))
                            {
                                return true;
                            }
                            return false;
                        case CompareOperator.LessThanEqual:
                            if (((DateTime)validationObject).CompareTo((DateTime)compObj)<0)
                            {
                                return true;
                            }
                            if (((DateTime)validationObject).Equals((DateTime)compObj))
                            {
                                return true;
                            }
                            return false;
                    }
                    break;
                // Integers use the language operators directly, so the inclusive operators need no
                // separate equality test.
                case ValidationDataType.DataInteger:
                    switch (oper)
                    {
                        case CompareOperator.EqualTo:
                            return (int)validationObject == (int)compObj;
                        case CompareOperator.GreaterThan:
                            return (int)validationObject > (int)compObj;
                        case CompareOperator.LessThan:
                            return (int)validationObject < (int)compObj;
                        case CompareOperator.GreaterThanEqual:
                            return (int)validationObject >= (int)compObj;
                        case CompareOperator.LessThanEqual:
                            return (int)validationObject <= (int)compObj;
                    }
                    break;

                // Unboxing to float needs a boxed float; a boxed double or int throws here and is
                // reported by the catch in isValid. A NaN on either side makes every operator
                // return false.
                case ValidationDataType.DataFloat:
                    switch (oper)
                    {
                        case CompareOperator.EqualTo:
                            return (float)validationObject == (float)compObj;
                        case CompareOperator.GreaterThan:
                            return (float)validationObject > (float)compObj;
                        case CompareOperator.LessThan:
                            return (float)validationObject < (float)compObj;
                        case CompareOperator.GreaterThanEqual:
                            return (float)validationObject >= (float)compObj;
                        case CompareOperator.LessThanEqual:
                            return (float)validationObject <= (float)compObj;
                    }
                    break;

            }


            // Reached only for a data type outside the four handled above.
            return false;
        }

        /// <summary>
        /// Returns false and sets errorMsg for a null argument or a failed cast; otherwise it
        /// returns the comparison result without touching errorMsg.
        /// </summary>
        public override bool isValid(object dataObject)
        {
            bool retVal = false;
            if (dataObject != null)
            {
                compareObject = dataObject;
                try
                {
                    switch (MyValidationDataType)
                    {



                        case ValidationDataType.ProperName:
                        case ValidationDataType.DataString:
                            
                            // This cast tests the argument's type before compareValues casts it
                            // again; a mismatch, such as an int passed for DataString, throws
                            // InvalidCastException and lands in the catch.
                            retVal = compareValues((string)dataObject);
                            break;

                        case ValidationDataType.DataDate:
                            retVal = compareValues((DateTime)dataObject);
                            break;

                        case ValidationDataType.DataInteger:
                            retVal = compareValues((int)dataObject);
                            break;

                        case ValidationDataType.DataFloat:
                            retVal = compareValues((float)dataObject);
                            break;

                    }
                }
                catch (Exception ex)
                {
                    // Failed casts of both the argument and the stored value end up in this
                    // message through ex.Message.
                    errorMsg = "Error casting object " + ex.Message;
                    return retVal;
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
