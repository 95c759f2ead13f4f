/*
 * Acts as a device controller with no hardware behind it. A single "Temperature" parameter is
 * exposed, and each set-point change shows a dialog asking the user to reach that temperature by
 * hand. Connect must run first: it creates the dialog on the UI thread, going through the main
 * form when called from another thread, and Disconnect disposes it. When the user hides the
 * dialog, both stored readings take the set point, and then NewValues and SetPointReached are
 * raised in that order. The displayed unit comes from the serialisable settings, falling back to
 * Kelvin when they are null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;

namespace JalviRel.DeviceInterface.ManualControl
{
	public class ManualControl : IDeviceController
	{
        /// <summary>
        /// Readings in Kelvin keyed "Sample" and "Control", given to the Temperature parameter at
        /// construction and overwritten with the set point each time the dialog is hidden.
        /// </summary>
        private Dictionary<string, double> m_TemperatureValues = null;

        private const string MESSAGE_TITLE = "ModuLab temperature control";
        private const string MESSAGE_PROMPT = "Please set the temperature to {0}, and click button when the temperature has been reached)";
        private const string UNIT_KELVIN = "K";
        private const string UNIT_CENTIGRADE = "°C";
        private const string UNIT_FAHRENHEIT = "°F";

		private ManualControlSettings m_Settings;
		private ParameterCollection.EditableParameterCollection m_Parameters;
		private ManualControlForm m_frmSetTemp = null;
		private bool m_bIsConnected = false;

		private delegate void FunctionPointer();
		
        public ManualControl()
		{
			// create new settings
			m_Settings = new ManualControlSettings();

			m_Parameters = new ParameterCollection.EditableParameterCollection();
            TemperatureValues = new Dictionary<string, double>();
            TemperatureValues.Add("Sample", 300.0);
            TemperatureValues.Add("Control", 305.0);
			// The parameter works in Kelvin with a starting set point of 300; its set-point
			// handler is attached only after it joins the collection.
			Parameter newParam = new Parameter( "Temperature", UNIT_KELVIN, 200, 700, TemperatureValues );
            newParam.SetPoint = 300.0;

			// add parameters to the shared collection
			m_Parameters.Add(newParam);

			// hook into the set point event
			newParam.SetPointChanged += new EventHandler(temperature_SetPointChanged);
		}

		protected Dictionary<string, double> TemperatureValues
		{
			get { return m_TemperatureValues; }
			set { m_TemperatureValues = value; }
		}

		#region IDeviceController implementation
		public string Name
		{
			get { return "Manual Control"; }
		}

		public string Description
		{
			get
			{
				return "The user will be prompted when the temperature must be changed.";
			}
		}

		public object Settings
		{
			get { return m_Settings; }
		}

		public string SerialisedSettings
		{

			get
			{
				if (m_Settings == null) return "";

				return JalviRel.DeviceInterface.Settings.Serialize(m_Settings);
			}

			set
			{
				// An empty string clears the settings; GetDisplayString then shows Kelvin until
				// settings are assigned again.
				if (String.IsNullOrEmpty(value))
				{
					m_Settings = null;
					return;
				}

				m_Settings = (ManualControlSettings)JalviRel.DeviceInterface.Settings.Deserialize(typeof(ManualControlSettings), value);
			}
		}

		public ParameterCollection Parameters
		{
			get
			{
				if (m_Parameters == null) return null;

				return m_Parameters.ReadOnlyCollection;
			}
		}

		/// <summary>
		/// Connect to the controller
		/// </summary>
		public void Connect()
		{
			Form formMain = GetMainForm();

			// The dialog must be created on the main form's UI thread, so calls from other threads
			// are marshalled with Invoke.
			if (formMain.InvokeRequired == false)
			{
				UI_Connect();
				return;
			}

			FunctionPointer fp = new FunctionPointer(UI_Connect);
			formMain.Invoke(fp);
		}

		private void UI_Connect()
		{
			// Reconnecting unhooks and disposes any earlier dialog so a stale instance cannot
			// raise VisibleChanged.
			if (m_frmSetTemp != null)
			{
				m_frmSetTemp.VisibleChanged -= new EventHandler(m_frmSetTemp_VisibleChanged);
				m_frmSetTemp.Dispose();
				m_frmSetTemp = null;
			}

			m_frmSetTemp = new ManualControlForm();
			m_frmSetTemp.Owner = GetMainForm();
			UI_SetupForm();

			// The handler is attached after UI_SetupForm hides the form, so that setup hide is not
			// taken as the user confirming a temperature.
			m_frmSetTemp.VisibleChanged += new EventHandler(m_frmSetTemp_VisibleChanged);

			m_bIsConnected = true;
		}

		private void UI_SetupForm()
		{
			// Showing and then hiding forces the window handle to exist, which InvokeRequired and
			// Invoke on this form need when called from other threads.
			m_frmSetTemp.Visible = true;
			m_frmSetTemp.Visible = false;
		}

		public void Disconnect()
		{
			// The dialog is preferred for marshalling; the main form is used when no dialog
			// exists.
			Form formInvoke = m_frmSetTemp;
			if (formInvoke == null) formInvoke = GetMainForm();

			if (formInvoke.InvokeRequired == false)
			{
				UI_Disconnect();
				return;
			}

			FunctionPointer fp = new FunctionPointer(UI_Disconnect);
			formInvoke.Invoke(fp);
		}

		public void UI_Disconnect()
		{
			if (m_frmSetTemp != null)
			{
				m_frmSetTemp.VisibleChanged -= new EventHandler(m_frmSetTemp_VisibleChanged);
				m_frmSetTemp.Dispose();
				m_frmSetTemp = null;
			}

			m_bIsConnected = false;
		}

		public bool IsConnected
		{
			get { return m_bIsConnected; }
		}

		private void temperature_SetPointChanged(object sender, EventArgs e)
		{
			// Set-point changes may arrive on any thread, so the dialog is updated on the thread
			// that owns it.
			if (m_frmSetTemp.InvokeRequired == false)
			{
				UI_SetPointChanged(sender, e);
				return;
			}

			m_frmSetTemp.Invoke(new EventHandler(UI_SetPointChanged), new object[2] { sender, e });
		}

		private void UI_SetPointChanged(object sender, EventArgs e)
		{
			Parameter thisParam = sender as Parameter;

			if (thisParam != null)
			{
				// set the message
				m_frmSetTemp.Display = GetDisplayString(thisParam.SetPoint);

				// Showing the dialog waits for the user; their button hides it, which runs
				// m_frmSetTemp_VisibleChanged.
				m_frmSetTemp.Visible = true;
			}
		}

		private static Form GetMainForm()
		{
			// Falls back to the first open form when none is named "MainForm", and returns null
			// when no form is open.
			Form formMain = Application.OpenForms["MainForm"];
			if (formMain == null)
			{
				if (Application.OpenForms.Count > 0)
					formMain = Application.OpenForms[0];
			}

			return formMain;
		}

		private string GetDisplayString(double kelvin)
		{
			double value = kelvin;
			string unit = UNIT_KELVIN;

			// With 300 K: Centigrade gives 300 - 273.15 = "26.85 °C", Fahrenheit gives 540 -
			// 459.67 = "80.33 °F", and Kelvin gives "300 K", formatted to five significant digits.
			switch (m_Settings == null ? ManualControlSettings.ETemperatureDisplayUnits.Kelvin : m_Settings.DisplayUnits)
			{
				case ManualControlSettings.ETemperatureDisplayUnits.Centigrade:
					value = kelvin - 273.15;
					unit = UNIT_CENTIGRADE;
					break;
				case ManualControlSettings.ETemperatureDisplayUnits.Fahrenheit:
					value = kelvin * 1.8 - 459.67;
					unit = UNIT_FAHRENHEIT;
					break;
			}

			return String.Format("{0:g5} {1}", value, unit);
		}

		private void m_frmSetTemp_VisibleChanged(object sender, EventArgs e)
		{
			// Only the hide transition counts as confirmation; showing the dialog is ignored.
			if (m_frmSetTemp.Visible == false)
			{
				// the user has pressed the button to say "set point has been reached".

				// update the value of the temperature
				Parameter temperature = m_Parameters[0];

				// The parameter object is the lock, so both readings change together under it.
				lock (temperature)
				{
					m_TemperatureValues["Sample"] = temperature.SetPoint;
					m_TemperatureValues["Control"] = temperature.SetPoint;
				}

				OnNewValues(EventArgs.Empty);
				// we also need to apply the set point.
				// but we need to do this after the above event changes these values.
				OnSetPointReached(EventArgs.Empty);
			}
		}

        #endregion

        #region events
        public event EventHandler NewValues;
        /// <summary>
        /// Raised on the dialog's UI thread when called from the VisibleChanged handler.
        /// </summary>
        protected void OnNewValues(EventArgs e) 
        {
            if (NewValues != null)
                NewValues(this, e);
        }

        public event EventHandler SetPointReached;
        protected void OnSetPointReached(EventArgs e)
        {
            if (SetPointReached != null)
                SetPointReached(this, e);
        }


        #endregion
    }
}
