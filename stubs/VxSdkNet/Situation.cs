// Stand-in for the VideoXpert SDK's situations (VxSdkNet); see VXSystem.cs.
using System.Collections.Generic;

namespace VxSdkNet
{
    /// <summary>
    /// The values of a situation to be added to a system.
    /// </summary>
    public class NewSituation
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string SourceDeviceId { get; set; }
        public int Severity { get; set; }
        public bool IsAckNeeded { get; set; }
        public bool ShouldNotify { get; set; }
        public bool ShouldAudiblyNotify { get; set; }
        public int AudibleLoopDelay { get; set; }
        public int AudiblePlayCount { get; set; }
        public int AutoAcknowledge { get; set; }
        public List<int> SnoozeIntervals { get; set; }
        public bool ShouldExpandBanner { get; set; }
        public bool ShouldLog { get; set; }
    }

    /// <summary>
    /// A situation on a system.
    /// </summary>
    public class Situation
    {
        internal Situation(NewSituation values)
        {
            Type = values.Type;
        }

        public string Type { get; private set; }
    }
}

namespace VxSdkNet.Results
{
    /// <summary>
    /// Result of an SDK call.
    /// </summary>
    public enum Value
    {
        VxSuccess,
        VxSuccessNotAdmin,
        VxErrorFailure,
        VxErrorCannotConnectToService,
        VxErrorWrongSizePassed
    }
}
