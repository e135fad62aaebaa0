/*
 * Carries the fields of one event mapping as plain settable properties with two defaults: Severity
 * starts at 5, and PropertyList is created on first read.
 */
namespace Dranetia.SecurityExpert.VideoXpertEventMapper
{
    public class EventBind
    {
        private SituationProperties _propertyList = null;
        /// <summary>
        /// 5 lies inside the 1 to 10 range that SeverityValidationRule accepts.
        /// </summary>
        private int _severity = 5;

        public string ExternalEvent
        {
            get;set;
        }
        public string EventTemplate
        {
            get;set;
        }
        public string SituationType
        {
            get; set;
        }
        public string SituationName
        {
            get; set;
        }
        public string SourceDeviceId
        {
            get; set;
        }
        public bool AckNeeded
        {
            get; set;
        }
        public bool Notify
        {
            get; set;
        }
        public int Severity
        {
            get
            {
                return _severity;
            }
            set
            {
                _severity = value;
            }
        }
        public SituationProperties PropertyList
        {
            get
            {
                // Because of lazy creation, readers never see null, even after null is assigned
                // through the setter. The next read supplies a fresh SituationProperties with its
                // own defaults.
                if (_propertyList == null)
                {
                    _propertyList = new SituationProperties();
                }
                return _propertyList;
            }
            set
            {
                _propertyList = value;
            }
        }
    }
}
