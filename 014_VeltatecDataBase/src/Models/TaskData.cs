using NPoco;

namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// State of one running logic, kept in the memory table for the web console.
    /// </summary>
    [TableName("mtaskdata")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class TaskData
    {
        public int Id { get; set; }
        public SchedulerAction ActionCode { get; set; }
        public int AnalysingFlow { get; set; } = -1;
        public string CurrentAction { get; set; } = "";
        public string CurrentStage { get; set; } = "";
        public string CurrentChromatogramCounter { get; set; } = "";
        public int AnalysisTime { get; set; }
        public long AnalysisStartedTime { get; set; }
        public int PurgeTime { get; set; }
        public long PurgeStartedTime { get; set; }
    }
}
