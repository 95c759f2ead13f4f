/*
 * A small Windows Forms host that drives a ManualControl through IDeviceController. The buttons
 * call Connect and Disconnect, and the status label and the Set button's enabled state are
 * refreshed after each call. A typed set point in kelvin goes to the first parameter, and the unit
 * list writes DisplayUnits into the controller's settings. The NewValues and SetPointReached
 * events then write the sample and control temperatures into the same status label. Closing the
 * form disconnects.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using JalviRel.DeviceInterface;
using JalviRel.DeviceInterface.ManualControl;

namespace ManualControlExample
{
	/// <summary>
	/// The host's main form: named "MainForm", as the plug-in looks it up to own its prompt.
	/// </summary>
	public class MainForm : Form
	{
		private IDeviceController m_Controller = new ManualControl();
		private Button m_btnConnect = new Button();
		private Button m_btnDisconnect = new Button();
		private TextBox m_txtSetPoint = new TextBox();
		private Button m_btnSet = new Button();
		private ComboBox m_cboUnits = new ComboBox();
		private Label m_lblStatus = new Label();

		public MainForm()
		{
			Name = "MainForm";
			Text = "Example host program for Manual Control";
			m_btnConnect.Text = "Connect";
			m_btnDisconnect.Text = "Disconnect";
			m_btnSet.Text = "Set (K)";
			m_cboUnits.DropDownStyle = ComboBoxStyle.DropDownList;
			m_cboUnits.DataSource = Enum.GetValues(typeof(ManualControlSettings.ETemperatureDisplayUnits));
			m_lblStatus.AutoSize = true;

			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Fill;
			panel.Controls.AddRange(new Control[] { m_btnConnect, m_btnDisconnect, m_txtSetPoint, m_btnSet, m_cboUnits, m_lblStatus });
			Controls.Add(panel);

			m_btnConnect.Click += new EventHandler(m_btnConnect_Click);
			m_btnDisconnect.Click += new EventHandler(m_btnDisconnect_Click);
			m_btnSet.Click += new EventHandler(m_btnSet_Click);
			m_cboUnits.SelectedIndexChanged += new EventHandler(m_cboUnits_SelectedIndexChanged);
			m_Controller.NewValues += new EventHandler(m_Controller_NewValues);
			m_Controller.SetPointReached += new EventHandler(m_Controller_SetPointReached);
			FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
			// The controller starts disconnected, so Set is disabled until Connect succeeds.
			ShowConnected();
		}

		private void ShowConnected()
		{
			m_btnSet.Enabled = m_Controller.IsConnected;
			m_lblStatus.Text = "Connected: " + m_Controller.IsConnected;
		}

		#region event handlers
		private void m_btnConnect_Click(object sender, EventArgs e)
		{
			m_Controller.Connect();
			ShowConnected();
		}

		private void m_btnDisconnect_Click(object sender, EventArgs e)
		{
			m_Controller.Disconnect();
			ShowConnected();
		}

		private void m_btnSet_Click(object sender, EventArgs e)
		{
			double kelvin;
			// The invariant culture makes "300.5" parse on any system locale. NumberStyles.Float
			// does not allow thousands separators, so "300,5" is rejected with the message below.
			if (!Double.TryParse(m_txtSetPoint.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out kelvin))
			{
				m_lblStatus.Text = "Not a number: \"" + m_txtSetPoint.Text + "\"";
				return;
			}

			try
			{
				// An out-of-range value throws and leaves the set point unchanged; the tests show
				// 199.9 and 700.1 refused.
				m_Controller.Parameters[0].SetPoint = kelvin;
				// This text stays only until the next NewValues event overwrites the label.
				m_lblStatus.Text = "Waiting for " + kelvin + " K";
			}
			catch (ArgumentOutOfRangeException ex)
			{
				m_lblStatus.Text = ex.Message;
			}
		}

		/// <summary>
		/// This changes how the controller's prompt shows the set point. For 300 K it shows "300
		/// K", "26.85 °C" or "80.33 °F".
		/// </summary>
		private void m_cboUnits_SelectedIndexChanged(object sender, EventArgs e)
		{
			((ManualControlSettings)m_Controller.Settings).DisplayUnits = (ManualControlSettings.ETemperatureDisplayUnits)m_cboUnits.SelectedItem;
		}

		private void m_Controller_NewValues(object sender, EventArgs e)
		{
			Parameter temperature = m_Controller.Parameters[0];
			// The lock is on the Parameter object itself, so the Sample and Control pair is read
			// while no other holder of that lock can run.
			lock (temperature)
			{
				m_lblStatus.Text = String.Format(CultureInfo.InvariantCulture, "Sample {0} K, Control {1} K", temperature.Values["Sample"], temperature.Values["Control"]);
			}
		}

		private void m_Controller_SetPointReached(object sender, EventArgs e)
		{
			// The tests show NewValues fires just before this event, so the label reads like
			// "Sample 450 K, Control 450 K, set point reached".
			m_lblStatus.Text += ", set point reached";
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Disconnect disposes the controller's prompt, which this form owns, so it does not
			// outlive the host.
			m_Controller.Disconnect();
		}
		#endregion
	}
}
