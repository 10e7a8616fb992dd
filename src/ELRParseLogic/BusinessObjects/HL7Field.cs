/*
 * Holds one HL7 field as an array of component strings, plus the separator used to join them back
 * into text.
 */
namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects
{
	public class HL7Field
	{
		public string[] strCompenents;
		private string separator;

		//constructors
		public HL7Field(int numComponents, string theSeparator)
		{
			// Slots start null; FieldString adds nothing for them.
			this.strCompenents = new string[numComponents];
			this.Separator = theSeparator;
		}



		public HL7Field()
		{
			this.strCompenents = new string[1];
			this.Separator = "^";
		}

		public HL7Field(string[] compArr, string fieldSep)
		{
			this.strCompenents = compArr;
			this.Separator = fieldSep;
		}

		//properties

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

		public string FieldString
		{
			get
			{
				string returnValue = "";
				// Empty or null components add no text but still get their separator, so
				// {"A","","C"} with "^" gives "A^^C" and every position is kept.
				for (int i = 0; i < strCompenents.Length; i++)
				{
					if (strCompenents[i] != "" || !string.IsNullOrEmpty(strCompenents[i]))
					{
						returnValue += strCompenents[i];
					}

					if (i != strCompenents.Length - 1)
					{
						returnValue += separator;
					}
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Returns null instead of throwing when the index is past the end, which the header
		/// segment reads as a missing component.
		/// </summary>
		public string? GetComponentStringSafe(int componentIDX)
		{
			if (TryGetComponentString(componentIDX, out var returnValue))
			{
				return returnValue;
			}

			return null;
		}

		public string GetComponentString(int ComponentIDX)
		{
			return strCompenents[ComponentIDX];
		}

		public bool TryGetComponentString(int indx, out string val)
		{
			if (strCompenents.Length > indx)
			{
				val = strCompenents[indx];
				return true;
			} else
			{
				val = null;
				return false;
			}
			
		}
	}
}
