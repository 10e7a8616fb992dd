/*
 * Covers the failing branches of the field validators. Each validator is built with its rule,
 * isValid is called on one value, and ValidationError is read afterwards. For an invalid pattern,
 * the error is already set by construction.
 */
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator;
using DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator;
using Xunit;
using Op = DALRIVIK.Lead.HHLPSS.Entity.ELRParsing.DataFieldValidator.CompareValidator.CompareOperator;

namespace ElrParsing.Tests
{
    /// <summary>
    /// The failing branches of the field validators and their messages.
    /// </summary>
    public class ValidatorRuleTests
    {
        [Theory]
        [InlineData(ValidationDataType.DataString, "", "String value is null, empty, or uninitialized.")]
        [InlineData(ValidationDataType.DataDate, null, "Null object error.")]
        [InlineData(ValidationDataType.DataDate, "min", "Date value is null or uninitialized.")]
        [InlineData(ValidationDataType.DataDate, "20240101", "Unable to cast object of type 'System.String' to type 'System.DateTime'.")]
        public void RequiredDataFails(ValidationDataType type, string value, string error)
        {
            var validator = new RequiredDataValidator(type);

            // "min" selects DateTime.MinValue, which counts as uninitialized; a date passed as a
            // string fails with the cast exception's own message.
            Assert.False(validator.isValid(value == "min" ? DateTime.MinValue : value));
            Assert.Equal(error, validator.ValidationError);
        }

        [Theory]
        [InlineData(@"^\d{5}$", "6270", @"String value (^\d{5}$) does not match Pattern (6270)")]
        [InlineData(@"^\d*$", "", "String value is null, empty, or uninitialized.")]
        [InlineData(@"^\d*$", null, "Null object error.")]
        public void RegExFails(string pattern, string value, string error)
        {
            var validator = new RegExValidator(pattern);

            // An empty string and null get the generic messages before any pattern match is
            // attempted.
            Assert.False(validator.isValid(value));
            Assert.Equal(error, validator.ValidationError);
        }

        [Fact]
        public void RegExWithAnInvalidPatternNeverPasses()
        {
            // A pattern that does not compile is reported in the constructor, and after that the
            // validator rejects even a plain value.
            var validator = new RegExValidator("(");

            Assert.StartsWith("Input pattern not valid regular expression: ", validator.ValidationError);
            Assert.False(validator.isValid("a"));
        }

        [Theory]
        [InlineData(5, Op.GreaterThan, 3, true)]
        [InlineData(5, Op.LessThanEqual, 5, true)]
        [InlineData(5, Op.LessThan, 3, false)]
        [InlineData(5, Op.EqualTo, 6, false)]
        public void CompareReadsFixedValueOperatorIncoming(int fixedValue, Op op, int incoming, bool expected)
        {
            // Reads as fixed value, operator, incoming value: 5 > 3 is true, 5 <= 5 is true, 5 < 3
            // is false and 5 == 6 is false.
            Assert.Equal(expected, new CompareValidator(fixedValue, ValidationDataType.DataInteger, op).isValid(incoming));
        }

        [Theory]
        [InlineData("5", "Error casting object Unable to cast object of type 'System.String' to type 'System.Int32'.")]
        [InlineData(null, "Null object error.")]
        public void CompareFailsOnAValueOfAnotherType(object value, string error)
        {
            // A string "5" for an integer rule fails with the cast message behind "Error casting
            // object", and null fails with the null message.
            var validator = new CompareValidator(5, ValidationDataType.DataInteger, Op.EqualTo);

            Assert.False(validator.isValid(value));
            Assert.Equal(error, validator.ValidationError);
        }

        [Fact]
        public void CompareOfStringsPutsTheFixedValueFirst()
        {
            // "b" GreaterThan "a" holds because the fixed value sits on the left; ProperName
            // values compare as text too.
            Assert.True(new CompareValidator("b", ValidationDataType.DataString, Op.GreaterThan).isValid("a"));
            Assert.True(new CompareValidator("b", ValidationDataType.ProperName, Op.EqualTo).isValid("b"));
        }
    }
}
