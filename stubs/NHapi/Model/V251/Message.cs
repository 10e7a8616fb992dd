// Stands in for NHapi's HL7 2.5.1 ORU^R01 and its groups, which no registry here serves: only
// what the parsers call.
using NHapi.Base.Model;
using NHapi.Model.V251.Group;
using NHapi.Model.V251.Segment;

namespace NHapi.Model.V251.Message
{
    public class ORU_R01 : AbstractMessage
    {
        public ORU_R01()
        {
            Holds<ORU_R01_PATIENT_RESULT>("PATIENT_RESULT");
        }

        public ORU_R01_PATIENT_RESULT GetPATIENT_RESULT(int i = 0) => Get<ORU_R01_PATIENT_RESULT>("PATIENT_RESULT", i);
    }
}

namespace NHapi.Model.V251.Group
{
    public class ORU_R01_PATIENT_RESULT : AbstractGroup
    {
        public ORU_R01_PATIENT_RESULT()
        {
            Holds<ORU_R01_PATIENT>("PATIENT");
            Holds<ORU_R01_ORDER_OBSERVATION>("ORDER_OBSERVATION");
        }

        public ORU_R01_PATIENT PATIENT => Get<ORU_R01_PATIENT>("PATIENT");
        public ORU_R01_ORDER_OBSERVATION GetORDER_OBSERVATION(int i = 0) => Get<ORU_R01_ORDER_OBSERVATION>("ORDER_OBSERVATION", i);
        public int ORDER_OBSERVATIONRepetitionsUsed => Count("ORDER_OBSERVATION");
    }

    public class ORU_R01_PATIENT : AbstractGroup
    {
        public ORU_R01_PATIENT()
        {
            Holds<PID>("PID");
            Holds<NK1>("NK1");
        }

        public PID PID => Get<PID>("PID");
        public NK1 GetNK1(int i) => Get<NK1>("NK1", i);
    }

    /// <summary>
    /// NHapi's 2.5.1 ORDER_OBSERVATION also holds the NTE segments right after the OBR. This stub
    /// holds none, so PipeParser drops a note placed there, while NHapi would keep it in this
    /// group.
    /// </summary>
    public class ORU_R01_ORDER_OBSERVATION : AbstractGroup
    {
        public ORU_R01_ORDER_OBSERVATION()
        {
            Holds<ORC>("ORC");
            Holds<OBR>("OBR");
            Holds<ORU_R01_OBSERVATION>("OBSERVATION");
            Holds<ORU_R01_SPECIMEN>("SPECIMEN");
        }

        public ORC ORC => Get<ORC>("ORC");
        public OBR OBR => Get<OBR>("OBR");
        public ORU_R01_OBSERVATION GetOBSERVATION(int i = 0) => Get<ORU_R01_OBSERVATION>("OBSERVATION", i);
        public ORU_R01_SPECIMEN GetSPECIMEN(int i = 0) => Get<ORU_R01_SPECIMEN>("SPECIMEN", i);
    }

    public class ORU_R01_OBSERVATION : AbstractGroup
    {
        public ORU_R01_OBSERVATION()
        {
            Holds<OBX>("OBX");
            Holds<NTE>("NTE");
        }

        public OBX OBX => Get<OBX>("OBX");
        public NTE GetNTE(int i) => Get<NTE>("NTE", i);
        public int NTERepetitionsUsed => Count("NTE");
    }

    public class ORU_R01_SPECIMEN : AbstractGroup
    {
        public ORU_R01_SPECIMEN()
        {
            Holds<SPM>("SPM");
            Holds<OBX>("OBX");
        }

        public SPM SPM => Get<SPM>("SPM");
    }
}
