using System;

namespace JalviRel.DeviceInterface
{
	/// <summary>
	/// A device controller as the host program holds it.
	/// </summary>
	public interface IDeviceController
	{
		string Name { get; }
		string Description { get; }
		object Settings { get; }
		string SerialisedSettings { get; set; }
		ParameterCollection Parameters { get; }
		bool IsConnected { get; }

		void Connect();
		void Disconnect();

		event EventHandler NewValues;
		event EventHandler SetPointReached;
	}
}
