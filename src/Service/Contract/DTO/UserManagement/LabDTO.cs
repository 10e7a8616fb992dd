namespace DALRIVIK.Lead.HHLPSS.Service.Contract.DTO.UserManagement
{
    /// <summary>
    /// A laboratory known to the system.
    /// </summary>
    public class LabDTO
    {
        public string LabName { get; set; }
        public string CLIANo { get; set; }
    }

    /// <summary>
    /// The institution that holds a patient's record.
    /// </summary>
    public class RecordOrgDTO
    {
        public string OrgName { get; set; }
    }
}
