/*
 * Assigns fixed integer codes to commands and events. The codes run contiguously from 1 to 40 with
 * no member at zero, so a default TCommand matches no named value.
 */
using System.Net.Sockets;

namespace GXVideoServer {
	/// <summary>
	/// The explicit int base makes each member a 32-bit integer, so casting between int and
	/// TCommand keeps these exact codes.
	/// </summary>
	public enum TCommand : int {
		Connect = 1,
		Logon = 2, 
		Logoff = 3,
		GotoPTZ = 4,
		GetCameraList = 5,
		MotionDetectedEvent = 6,
		MotionCeasedEvent = 7,
		StorageEvent = 8,
		TemperatureEvent = 9, 
		PTZPreset = 10, 
		CustomAction = 11, 
		OpenLive = 12,
		OpenArchive = 13,
		StopLive = 14,
		StopArchive = 15,
		Polling = 16,
		SetPosition = 17,
		PlayFrame = 18,
		PauseFrame = 19,
		AllClear = 20,
		ResizeWindow = 21,
		DiagnosticEvent = 22,
		OnlineEvent = 23,
		OfflineEvent = 24,
		PhysicalOnlineEvent = 25,
		PhysicalOfflineEvent = 26,
		PropertyChangedEvent = 27,
		VideoAnayticsEvent = 28,
		AlarmOnEvent = 29,
		AlarmOffEvent = 30,
		CameraGenericEvent = 31,
		DVRGenericEvent = 32,
		GetCameraListEx = 33,
		GetVersion = 34,
		SceneChangeEvent = 35,
		ImageBlurEvent = 36,
		AudioDetectEvent = 37,
		AudioTamperEvent = 38,
		AudioAttachEvent = 39,
		CameraInputEvent = 40
	}
}
