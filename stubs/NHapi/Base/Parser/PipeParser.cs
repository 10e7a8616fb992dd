// Stands in for NHapi, which no registry here serves: only what the parsers call.
using System;
using NHapi.Base.Model;

namespace NHapi.Base.Parser
{
    /// <summary>
    /// Reads ORU^R01 messages of HL7 2.3.1 and 2.5.1 in pipe-delimited form into that version's
    /// ORU_R01.
    /// </summary>
    public class PipeParser
    {
        /// <summary>
        /// Segments may end in CR, LF or CRLF. A PID starts a PATIENT_RESULT; an ORC, or an OBR
        /// after an OBR, an ORDER_OBSERVATION; an OBX an OBSERVATION, or after an SPM joins its
        /// SPECIMEN; an NTE joins the structure before it. Segments no group holds are skipped.
        /// </summary>
        public IMessage Parse(string message)
        {
            string[] lines = (message ?? "").Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 0 || !lines[0].StartsWith("MSH") || lines[0].Length < 8)
            {
                throw new HL7Exception("The message does not start with an MSH segment");
            }
            var encoding = new Encoding(lines[0][3], lines[0].Substring(4, 4));
            string[] msh = lines[0].Split(encoding.Field);
            string[] type = (msh.Length > 8 ? msh[8] : "").Split(encoding.Component);
            string version = (msh.Length > 11 ? msh[11] : "").Split(encoding.Component)[0];
            if (type.Length < 2 || type[0] != "ORU" || type[1] != "R01")
            {
                throw new HL7Exception("Message type " + string.Join(encoding.Component, type) + " is not supported");
            }
            AbstractMessage oru = version switch
            {
                "2.3.1" => new NHapi.Model.V231.Message.ORU_R01(),
                "2.5.1" => new NHapi.Model.V251.Message.ORU_R01(),
                _ => throw new HL7Exception("HL7 version " + version + " is not supported")
            };
            oru.Version = version;

            AbstractGroup result = null, patient = null, order = null, specimen = null, noteHolder = null;
            bool orderHasObr = false;
            AbstractGroup New(AbstractGroup parent, string name) => (AbstractGroup)parent.AddNew(name);
            AbstractGroup NewOrder()
            {
                orderHasObr = false;
                return order = New(result ??= New(oru, "PATIENT_RESULT"), "ORDER_OBSERVATION");
            }

            for (int i = 1; i < lines.Length; i++)
            {
                string[] fields = lines[i].Split(encoding.Field);
                AbstractGroup owner = null;
                switch (fields[0])
                {
                    case "PID":
                        result = New(oru, "PATIENT_RESULT");
                        owner = noteHolder = patient = New(result, "PATIENT");
                        order = specimen = null;
                        break;
                    case "NK1":
                        owner = patient;
                        break;
                    case "ORC":
                    case "OBR":
                        owner = noteHolder = fields[0] == "ORC" || order == null || orderHasObr ? NewOrder() : order;
                        orderHasObr |= fields[0] == "OBR";
                        specimen = null;
                        break;
                    case "OBX":
                        owner = specimen ?? (noteHolder = New(order ?? NewOrder(), "OBSERVATION"));
                        break;
                    case "SPM":
                        owner = specimen = (order ?? NewOrder()).Knows("SPECIMEN") ? New(order, "SPECIMEN") : null;
                        noteHolder = null;
                        break;
                    case "NTE":
                        owner = noteHolder;
                        break;
                }
                if (owner != null && owner.Knows(fields[0]))
                {
                    ((AbstractSegment)owner.AddNew(fields[0])).Fill(fields, encoding);
                }
            }
            return oru;
        }
    }
}
