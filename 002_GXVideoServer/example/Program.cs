namespace GXVideoServer.Example
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Does the caller's part for CGXVideoServer: starts it, registers one DVR and its cameras,
    /// prints each client command and answers it.
    /// Usage: GXVideoServerExample.exe [port [dvrAddress [camera ...]]]
    /// Typed lines: "event CAMERA" raises a motion event for the Service clients; "quit" ends.
    /// </summary>
    public static class Program
    {
        private static CGXVideoServer server;
        private static string dvrAddress = "127.0.0.1";
        private static List<string> cameras = new List<string> { "Camera1", "Camera2" };

        public static int Main(string[] args)
        {
            server = args.Length > 0 ? new CGXVideoServer(Int32.Parse(args[0])) : new CGXVideoServer();
            Console.WriteLine("Port taken by another listener: " + server.GetListeningStatus());

            if (args.Length > 1) dvrAddress = args[1];
            if (args.Length > 2) cameras = args.Skip(2).ToList();

            // The Ex list carries each camera with an ID: its number in the list.
            server.SetDVR(dvrAddress);
            server.SetCameraList(dvrAddress, new Collection<string>(cameras));
            server.SetCameraList(dvrAddress, cameras.ToDictionary(camera => camera, camera => (cameras.IndexOf(camera) + 1).ToString()));
            Console.WriteLine("DVR " + dvrAddress + ": " + string.Join(", ", cameras));

            server.DVREvent += OnDVREvent;

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.StartsWith("event "))
                {
                    bool sent = server.SendEventRaised(TCommand.MotionDetectedEvent, dvrAddress, line.Substring(6).Trim(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    Console.WriteLine("MotionDetectedEvent sent: " + sent);
                }
            }

            server.Closing();
            return 0;
        }

        private static void OnDVREvent(object sender, CommandEventArgs e)
        {
            Console.WriteLine("{0}: dvr={1} user={2} dvrtype={3} port={4} camera={5} cameraid={6} action={7} direction={8} apptype={9} handle={10} size={11}x{12} archive={13} boundary={14}/{15} repeat={16}",
                e.message, e.DVRAddress, e.User, e.DVRType, e.DVRPort, e.CameraName, e.CameraID, e.Actioncommand, e.direction, e.AppType,
                e.ClientHandle, e.ClientWidth, e.ClientHeight, e.ArchiveDate, e.UseBoundary, e.BundaryValue, e.Repeat);

            switch (e.message)
            {
                case TCommand.AllClear:
                    break;
                case TCommand.GetCameraList:
                    server.SendResultAsCameraList(e.handler, e.DVRAddress);
                    break;
                case TCommand.GetCameraListEx:
                    server.SendResultAsCameraListEx(e.handler, e.DVRAddress);
                    break;
                case TCommand.OpenLive:
                    // The camera's live window (here only a number) goes into the client's window.
                    IntPtr liveWindow = new IntPtr(0x1000 + cameras.IndexOf(e.CameraName) + 1);
                    server.SetParentWindow(liveWindow, e.ClientHandle);
                    server.SendResultAsHandle(e.handler, e.message, e.DVRAddress, e.CameraName, e.ClientHandle, liveWindow);
                    break;
                default:
                    server.SendResultAsBoolean(e.handler, e.message, e.DVRAddress, true);
                    break;
            }
        }
    }
}
