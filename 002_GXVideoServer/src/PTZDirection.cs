using System.Net.Sockets;
namespace GXVideoServer {
	/// <summary>
	/// Defines the pan-tilt-zoom movement directions.
	/// </summary>
	public enum PTZDirection {
		/// <summary>
		/// Members carry implicit values from 0 upward in this order, so inserting or reordering
		/// changes every later value.
		/// </summary>
		Initial, 
		Stop, 
		Up, 
		UpLeft, 
		UpRight, 
		Down, 
		DownLeft, 
		DownRight, 
		Middle, 
		MiddleLeft, 
		MiddleRight, 
		ZoomIn, 
		ZoomOut, 
		None
	}
}
