/*
 * Splits one HL7 segment line into fields on the given separator, splits each field into
 * components on '^', and can join them back into a line.
 */
using System.Runtime.Serialization;

namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects
{
	[DataContract(Name = "HL7Segment", Namespace = "http://surveillance.example/Lead/HHLPSS/Entity/ELRParsing")]
	public class HL7Segment
	{
		/// <summary>
		/// Index 0 holds the segment name, such as "FHS", which the parsing constructor also stores
		/// as HL7SegmentType.
		/// </summary>
		public HL7Field[] fieldsArr;
		private string segmentType;
		private string separator;

		//constructors
		public HL7Segment(int numFields, string theSeparator)
		{
			this.fieldsArr = new HL7Field[numFields];
			this.Separator = theSeparator;
		}

		public HL7Segment()
		{
			this.fieldsArr = new HL7Field[1];
			this.Separator = "|";
		}

		public HL7Segment(string segmentline, char sepChar)
		{
			this.Separator = sepChar.ToString();
			char compSepChar = '^';
			string[] fieldStrings = segmentline.Split(sepChar);
			this.fieldsArr = new HL7Field[fieldStrings.Length];
			for (int i = 0; i < fieldStrings.Length; i++)
			{
				string[] componentArray;
				if (fieldStrings[i] != "")
				{
					// A field that starts with '^' is kept as one component, so an
					// encoding-character field such as "^~\&" stays whole instead of being split.
					if (fieldStrings[i].Substring(0, 1) != compSepChar.ToString())
					{
						componentArray = fieldStrings[i].Split(compSepChar);
					}
					else
					{
						componentArray = new string[1];
						componentArray[0] = fieldStrings[i];
					}
				}
				else
				{
					componentArray = new string[1];
					componentArray[0] = fieldStrings[i];
				}
				this.fieldsArr[i] = new HL7Field(componentArray, compSepChar.ToString());
				if (i == 0)
				{
					this.HL7SegmentType = fieldsArr[i].FieldString;
				}
			}
		}

		public string Separator
		{
			get
			{
				return separator;
			}
			set
			{
				separator = value;
			}
		}
		public string HL7SegmentType
		{
			get
			{
				return segmentType;
			}
			set
			{
				segmentType = value;
			}
		}
		/// <summary>
		/// Rejoins the fields with Separator, adding none after the last, so a line parsed by the
		/// string constructor comes back from its fields and components.
		/// </summary>
		public string SegString
		{
			get
			{
				string returnValue = "";
				for (int i = 0; i < this.fieldsArr.Length; i++)
				{
					if (i != fieldsArr.Length - 1)
					{
						returnValue = returnValue + fieldsArr[i].FieldString + this.Separator;
					}
					else
					{
						returnValue = returnValue + fieldsArr[i].FieldString;
					}
				}
				return returnValue;
			}
		}

		/// <summary>
		/// Returns null rather than throwing for an index past the end, so callers must use ?. or
		/// check for null.
		/// </summary>
		public HL7Field getField(int fieldIDX)
		{
			if (fieldIDX >= fieldsArr.Length)
			{
				return null;
			}
			else
			{
				return this.fieldsArr[fieldIDX];
			}
		}
	}
}
