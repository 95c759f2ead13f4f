using System;
using System.Windows.Forms;

namespace ManualControlExample
{
	/// <summary>
	/// Example that stands in for the host program, which cannot be had: it loads the plug-in and
	/// drives it as the host does, and no more.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
