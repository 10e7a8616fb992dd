namespace DALRIVIK.Lead.HHLPSS.ELRParseLogic.BusinessObjects
{
	/// <summary>
	/// BTS/FTS segment whose properties read component 0 of each field by position.
	/// </summary>
	public class HL7TerminatorSegment : HL7Segment
	{
		//constructors

		public HL7TerminatorSegment() : base() { }

		public HL7TerminatorSegment(int numFields, string theSeparator) : base(numFields, theSeparator) { }

		public HL7TerminatorSegment(string segLine, char SepChar) : base(segLine, SepChar) { }


		/// <summary>
		/// Field 0 is the segment name itself, so field n of the segment is fieldsArr[n]; a short
		/// segment throws when getField returns null.
		/// </summary>
		public string ChildObjectCount => getField(1).GetComponentString(0);

		public string Comment => getField(2).GetComponentString(0);

		public string Totals => getField(3).GetComponentString(0);

	}
}
