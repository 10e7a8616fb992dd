/*
 * Serves as the base for parsed ELR files: it splits the file content into lines and collects the
 * error and warning strings that subclasses add while parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALRIVIK.Lead.HHLPSS.Service.Logic.BusinessObjects.ELRProcessing
{
    public abstract class ELRFileBase
    {
        public List<string> FileLines { get; } = new();
        public string FileName { get; }

        /// <summary>
        /// HasErrors, HasWarnings and this string reflect every message added so far, including any
        /// error from construction.
        /// </summary>
        public string ProcessingErrorString => string.Join("|", _errorstrings);

        public bool HasErrors => _errorstrings.Count > 0;

        public bool HasWarnings => _warningStrings.Count > 0;

        public IEnumerable<string> ProcessingWarnings => _warningStrings.ToArray();

        private readonly IList<string> _errorstrings = new List<string>();
        private readonly IList<string> _warningStrings = new List<string>();

        /// <summary>
        /// FileName is set before reading, so it survives a read failure. Any exception while
        /// reading, such as one from null content, becomes an error instead of escaping, and
        /// FileLines keeps whatever was read before it.
        /// </summary>
        public ELRFileBase(string fileName, string content)
        {
            try
            {
                FileName = fileName;
                using var sr = new StringReader(content);
                // ReadLine splits on \n, \r\n or \r and drops the line terminators.
                string? line;
                while ((line = sr.ReadLine()) != null) FileLines.Add(line);

                sr.Close();
            }
            catch (Exception ex)
            {
                _errorstrings.Add(ex.Message);
            }
        }

        protected void AddWarning(string s)
        {
            _warningStrings.Add(s);
        }

        protected void AddError(string s)
        {
            _errorstrings.Add(s);
        }

        protected void AddErrors(IEnumerable<string> s)
        {
            foreach (var s1 in s) _errorstrings.Add(s1);
        }

        protected void AddWarnings(IEnumerable<string> s)
        {
            foreach (var s1 in s) _warningStrings.Add(s1);
        }
    }
}
