// Stand-in for the VideoXpert SDK's VXSystem (VxSdkNet), which no package registry serves and which
// talks to a VideoXpert server that commands cameras. It has only what the Event Mapper calls. The
// SDK licence key is checked as the real SDK does, and this stand-in accepts no key: Login always
// refuses. The situations are kept in memory.
using System;
using System.Collections.Generic;
using VxSdkNet.Results;

namespace VxSdkNet
{
    /// <summary>
    /// A VideoXpert system at an address, with its situations.
    /// </summary>
    public class VXSystem : IDisposable
    {
        private readonly List<Situation> _situations = new List<Situation>();

        public VXSystem(string address, int port, bool useSsl, string licenseKey)
        {
        }

        /// <summary>
        /// The situations on the system.
        /// </summary>
        public List<Situation> Situations
        {
            get { return new List<Situation>(_situations); }
        }

        /// <summary>
        /// Refuses always: no licence key is valid for this stand-in.
        /// </summary>
        public Value Login(string userName, string password)
        {
            return Value.VxErrorFailure;
        }

        public Value AddSituation(NewSituation newSituation)
        {
            _situations.Add(new Situation(newSituation));
            return Value.VxSuccess;
        }

        public Value DeleteSituation(Situation situation)
        {
            return _situations.Remove(situation) ? Value.VxSuccess : Value.VxErrorFailure;
        }

        public void Dispose()
        {
            _situations.Clear();
        }
    }
}
