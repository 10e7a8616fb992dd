/*
 * Holds one HL7 batch: the raw message texts that the caller adds to _hMessages, the header and
 * terminator segments, and the sending and receiving details copied from the header.
 * SetBatchDetails copies those details and gathers the header's parse errors and warnings into the
 * batch's own lists. Errors, Warnings and ProcessingErrorString then expose those lists as copies
 * or as one joined string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects
{
	public class HL7Batch
	{
		private string _creationTimeString;
		/// <summary>
		/// Public and filled by the caller, one string per message; BatchMessageCount is just its
		/// count.
		/// </summary>
		public readonly IList<string> _hMessages = new List<string>();
		private readonly IList<string> _errorstrings = new List<string>();
		private readonly IList<string> _warnings = new List<string>();
		public HL7Segment HeaderSegment;
		public HL7HeaderSegment Header;
		public HL7Segment TerminatorSegment;
		public HL7TerminatorSegment Terminator;

		/// <summary>
		/// Text fields start empty and both times start at DateTime.MinValue, so a batch whose
		/// details were never set reads without nulls; SendingFacilityIdentifier is left null.
		/// </summary>
		public HL7Batch()
		{
			BatchNameControlID = "";
			SendingFacility = "";
			SendingApplication = "";
			ReceivingFacility = "";
			ReceivingApplication = "";
			_creationTimeString = "";
			CreationTime = DateTime.MinValue;
			ProcessTime = DateTime.MinValue;
		}

		public string SendingApplication { get; set; }
		public string SendingFacility { get; set; }
		public string ReceivingFacility { get; set; }
		public string ReceivingApplication { get; set; }
		public DateTime CreationTime { get; set; }
		public DateTime ProcessTime { get; set; }
		public string BatchNameControlID { get; set; }
		public string SendingFacilityIdentifier { get; set; }

		public int BatchMessageCount => _hMessages.Count;

		/// <summary>
		/// Errors are joined with a pipe, so two errors give "e1|e2" and none give an empty string.
		/// </summary>
		public string ProcessingErrorString => string.Join("|", _errorstrings);

		public IEnumerable<string> Errors => _errorstrings.ToArray();

		public IEnumerable<string> Warnings => _warnings.ToArray();

		public void SetBatchDetails(HL7HeaderSegment Header)
		{
			// ProcessTime is stamped before the null check, so a batch with no header still
			// records when it was handled.
			ProcessTime = DateTime.Now;
			if (Header == null)
			{
				_errorstrings.Add("Missing BTH segment. A BTS segment requires a matching BTH segment");
				return;
			}

			try
			{
				CreationTime = DateTime.Today;
				BatchNameControlID = Header.ControlID;
			}
			catch (Exception e)
			{
				_errorstrings.Add("Error Setting Batch Detail: " + e.Message);
			}

			// Each group of reads sits in its own try, so a failure in one group still lets the
			// other groups run.
			try
			{
				ReceivingApplication = Header.ReceivingApplication;
				ReceivingFacility = Header.ReceivingFacility;
			}
			catch (Exception e)
			{
				_errorstrings.Add("Error Setting Batch Detail: " + e.Message);
			}

			try
			{
				SendingApplication = Header.SendingApplication;
				SendingFacility = Header.SendingFacility;
			}
			catch (Exception e)
			{
				_errorstrings.Add("Error Setting Batch Detail: " + e.Message);
			}
			finally
			{
				// Header is non-null here because the null case returned earlier. Its lists are
				// copied only after all the reads, so they include any missing-field messages
				// those reads just recorded.
				if (Header != null)
				{
					AddErrorList(Header.SegmentErrorList, Header.SegmentWarningList);
				}
			}
		}

		private void AddErrorList(IList<string> errors, IList<string> warnings)
		{
			foreach (var s in errors)
			{
				_errorstrings.Add(s);
			}

			foreach (var s in warnings)
			{
				_warnings.Add(s);
			}
		}
	}
}
