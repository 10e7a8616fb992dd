/*
 * Enumerations listing validator kinds and the categories of data a field value can be validated
 * as.
 */
using DALRIVIK.Lead.HHLPSS.Service.Contract.Enums;
using System.ComponentModel.DataAnnotations;

namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.DataFieldValidator
{
    public enum ValidatorType
    { RequiredData, ValidData }
    public enum ValidationDataType
        { ProperName, DataDate, DataString, DataVocab, DataInteger, DataFloat}

}
