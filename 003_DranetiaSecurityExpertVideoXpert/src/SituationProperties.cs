/*
 * Carries the per-situation settings that the AddSituationProperties dialog edits. Backing fields
 * give the non-zero defaults: play count 1, auto-acknowledge -1, and banner expansion and logging
 * switched on. Loop delay stays 0 and audible notify stays false until they are set.
 */
using System.Collections.Generic;

namespace Dranetia.SecurityExpert.VideoXpertEventMapper
{
    public class SituationProperties
    {
        private List<int> _snoozeIntervals;
        private int _audiblePlayCount = 1;
        private int _autoACK = -1;
        private bool _expandBanner = true;
        private bool _log = true;

        public int AudibleLoopDelay { get; set; }
        public bool AudibleNotify { get; set; }
        public int AudiblePlayCount
        {
            get
            {
                return _audiblePlayCount;
            }
            set
            {
                _audiblePlayCount = value;
            }
        }
        public int AutoAcknowledge
        {
            get
            {
                return _autoACK;
            }
            set
            {
                _autoACK = value;
            }
        }
        /// <summary>
        /// The list is created on first read, so callers can use Clear or AddRange without a null
        /// check. Assigning null makes the next read create a new empty list.
        /// </summary>
        public List<int> SnoozeIntervals {
            get
            {
                if (_snoozeIntervals == null)
                {
                    _snoozeIntervals = new List<int>();
                }
                return _snoozeIntervals;
            }
            set
            {
                _snoozeIntervals = value;
            }
        }
        public bool ExpandBanner
        {
            get
            {
                return _expandBanner;
            }
            set
            {
                _expandBanner = value;
            }
        }
        public bool Log
        {
            get
            {
                return _log;
            }
            set
            {
                _log = value;
            }
        }
    }
}
