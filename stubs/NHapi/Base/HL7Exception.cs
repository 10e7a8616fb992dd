// Stands in for NHapi, which no registry here serves: only what the parsers call.
using System;

namespace NHapi.Base
{
    /// <summary>
    /// Thrown for a message that cannot be read, or for a value that is not of its type.
    /// </summary>
    public class HL7Exception : Exception
    {
        public HL7Exception(string message) : base(message)
        {
        }
    }
}
