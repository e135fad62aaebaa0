/*
 * Carries one command and its parameters as an EventArgs payload: the socket it concerns, the
 * command value, credentials, a DVR address and port, camera and PTZ details, a client window
 * handle and size, an archive date, looping values, a camera ID and a version. The constructor
 * copies each argument into a public settable property, so handlers can read or change them
 * afterwards.
 */
using System;
using System.Net.Sockets;

namespace GXVideoServer
{
    public class CommandEventArgs : EventArgs
    {
        /// <summary>
        /// Socket is a reference type, so this holds the caller's socket object itself.
        /// </summary>
        public Socket handler { get; set; }
        public TCommand message { get; set; }
        public string User { get; set; }
        public string Pass { get; set; }
        public int DVRType { get; set; }
        public string DVRAddress { get; set; }
        public int DVRPort { get; set; }
        public string CameraName { get; set; }
        public string Actioncommand { get; set; }
        public PTZDirection direction { get; set; }
        public ClientType AppType { get; set; }
        public IntPtr ClientHandle { get; set; }

        public int ClientWidth { get; set; }
        public int ClientHeight { get; set; }
        public string ArchiveDate { get; set; }

        public int UseBoundary { get; set; }
        public int BundaryValue { get; set; }
        public int Repeat { get; set; }

        public string CameraID { get; set; }
        public string Version { get; set; }

        /// <summary>
        /// Every argument is stored as given, with no checks; cameraID and CurrentVersion default
        /// to empty strings when omitted.
        /// </summary>
        public CommandEventArgs(Socket handler, TCommand ecmd, string user, string pass, int dvrtype, string dvr, int port, string camera, string action, PTZDirection dir, ClientType apptype, 
                                IntPtr handle, int Width, int Height, string DateArchive, int useLooping, int LoopingValue, int repeat, string cameraID = "", string CurrentVersion = "")
        {
            this.handler = handler;
            message = ecmd;
            User = user;
            Pass = pass;
            DVRType = dvrtype;
            DVRAddress = dvr;
            DVRPort = port;
            CameraName = camera;
            Actioncommand = action;
            direction = dir;
            AppType = apptype;
            ClientHandle = handle;

            ClientWidth = Width;
            ClientHeight = Height; 
            ArchiveDate = DateArchive;
            // UseBoundary takes useLooping and BundaryValue takes LoopingValue, so property and
            // parameter names differ here.
            UseBoundary = useLooping;
            BundaryValue = LoopingValue;
            Repeat = repeat;

            CameraID = cameraID;
            Version = CurrentVersion;
        }
    }
}
