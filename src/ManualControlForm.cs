using System;
using System.Windows.Forms;

namespace JalviRel.DeviceInterface.ManualControl
{
	/// <summary>
	/// The prompt: shows the temperature to set, and its button hides the window once the
	/// operator has reached it.
	/// </summary>
	public partial class ManualControlForm : Form
	{
		public ManualControlForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The temperature to set, as text in the display units.
		/// </summary>
		public string Display
		{
			get { return m_lblTemperature.Text; }
			set { m_lblTemperature.Text = value; }
		}

		private void m_btnReached_Click(object sender, EventArgs e)
		{
			Visible = false;
		}
	}
}
