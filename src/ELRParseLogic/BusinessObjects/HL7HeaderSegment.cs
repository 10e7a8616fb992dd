/*
 * Reads the fields of a file or batch header segment by position, on top of the generic segment
 * parsing. Each property returns component 0 of its field, or a named component. When that value
 * is absent, the property records a labelled message and returns an empty string instead of null.
 * Whether a gap counts as an error or a warning is fixed per property. SegmentErrorList and
 * SegmentWarningList return copies of what has been recorded so far, so they hold messages only
 * for properties already read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALRIVIK.Lead.HHLPSS.ELRParseLogic.Utilities;


namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects
{
	public class HL7HeaderSegment : HL7Segment
	{
		/// <summary>
		/// These are HashSets because each property repeats its lookup on every read; reading the
		/// same missing field twice still leaves only one message.
		/// </summary>
		private readonly HashSet<string> errorList = new HashSet<string>();
		private readonly HashSet<string> warningList = new HashSet<string>();
		//constructors

		public HL7HeaderSegment() : base() { }

		public HL7HeaderSegment(int numFields, string theSeparator) : base(numFields, theSeparator) { }

		public HL7HeaderSegment(string segLine, char SepChar) : base(segLine, SepChar) { }

		/// <summary>
		/// Returns the separator given at parse time, not a parsed field.
		/// </summary>
		public string FieldSeparator => Separator;

		public string EncodingCharactors => GetFieldString(1, "Encoding Characters",false);

		public string SendingApplication => GetFieldString(2, "Sending Application", false);

		public string SendingFacility => GetFieldString(3, "Sending Facility", false);

		public string SendingFacilityIdentifier => GetComponentString(3,1, "Sending Facility Id",false);

		public string SendingFacilityIdentifierFile => GetComponentString(3, 0, "Sending Facility Id for FHS",true);

		public string SendingFacilityIDType => GetComponentString(3,2, "Sending Facility Id Type",false);

		public string ReceivingFacility => GetFieldString(5, "Receiving Facility", true);

		public string ReceivingApplication => GetFieldString(4, "Receiving Application", true);

		public string FileCreationTimeString => GetFieldString(6, "File Creation Time", true);

		/// <summary>
		/// Returns the file creation as a DateTime, but will return null if the field is missing
		/// </summary>
		public DateTime? FileCreationTime
		{
			get
			{
				var timeString = FileCreationTimeString;
				// An empty or missing field gives null before any parse is tried; a missing field
				// also records a warning through FileCreationTimeString.
				if (string.IsNullOrEmpty(timeString)) return null;
				return ParseUtils.GetAsDate(timeString);
			}
		}

		public string Security => GetFieldString(7, "Security", true);

		public string NameID => GetFieldString(8, "Name Id", true);

		public string HeaderComment => GetFieldString(9, "Header Comment", true);

		public string ControlID => GetFieldString(10, "Control Id", true);

		public string ReferenceFileControl => GetFieldString(11, "Reference File Control", true);

		public IList<string> SegmentErrorList => errorList.ToArray();
		public IList<string> SegmentWarningList => warningList.ToArray();

		private string? GetFieldString(int fieldIndx, string fieldLabel, bool isWarning)
		{
			try
			{
				// getField returns null past the end of the segment, and GetComponentStringSafe
				// returns null past the last component; both cases land in the missing-field
				// branch.
				var val = getField(fieldIndx)?.GetComponentStringSafe(0);
				if(val == null)
				{
					if(!isWarning)
					{
						errorList.Add($"Segment Parsing Error HL7HeaderSegment - Missing Field: No {fieldLabel} (field {fieldIndx})");

					} else
					{
						warningList.Add($"Segment Parsing Warning HL7HeaderSegment - Missing Field: No {fieldLabel} (field {fieldIndx})");
					}
					return String.Empty;
				}
				return val;
			}
			catch(Exception ex)
			{
				// Exceptions are recorded as errors whatever isWarning says, and the caller gets
				// an empty string.
				errorList.Add($"Segment Parsing Error HL7HeaderSegment - Field: {fieldLabel} ({fieldIndx},0)" + ex.Message);
				return "";

			}
		}

		private string? GetComponentString(int fieldIndx, int componentIndx,string fieldLabel, bool isWarning)
		{
			try
			{
				var val = getField(fieldIndx)?.GetComponentStringSafe(componentIndx);
				if (val == null)
				{
					string msgT = $"Segment Parsing {(isWarning ? "Warning" : "Error")} HL7HeaderSegment - Missing Component: No {fieldLabel} ({fieldIndx},{componentIndx})";
					if (isWarning)
					{
						warningList.Add(msgT);

					}
					else
					{
						errorList.Add(msgT);
					}
					return String.Empty;
				}
				return val;

			}
			catch(Exception ex)
			{
				errorList.Add($"Segment Parsing Error HL7HeaderSegment - Field: {fieldLabel} ({fieldIndx},{componentIndx})" + ex.Message);
				return "";

			}
		}

	}
}
