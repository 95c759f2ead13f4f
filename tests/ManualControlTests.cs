/*
 * These xUnit tests use the controller only through IDeviceController and a shown Form named
 * "MainForm" that owns its prompt. They find the prompt through the form's owned forms and press
 * its only button to act as the operator. An event log string records the order of NewValues and
 * SetPointReached. Some calls run on a worker thread while the test thread pumps messages, which
 * shows that the prompt is created and disposed on the UI thread. Other tests cover the initial
 * parameter values, the set-point range, the validation and change events of DisplayUnits, and
 * setting serialisation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using JalviRel.DeviceInterface;
using JalviRel.DeviceInterface.ManualControl;
using Xunit;
using static JalviRel.DeviceInterface.ManualControl.ManualControlSettings;

namespace ManualControlTests
{
	/// <summary>
	/// Drives ManualControl as the host does: through IDeviceController, with an open main form.
	/// </summary>
	public class ManualControlTests : IDisposable
	{
		/// <summary>
		/// The form must be shown for the controller to find it and make the prompt one of its
		/// owned forms.
		/// </summary>
		private Form m_MainForm = new Form();
		private IDeviceController m_Controller = new ManualControl();
		/// <summary>
		/// Each event appends an entry, so assertions check both which events fired and their
		/// order.
		/// </summary>
		private string m_sLog = "";

		public ManualControlTests()
		{
			m_MainForm.Name = "MainForm";
			m_MainForm.Show();
			// The Sample value is read when the event fires, so a logged "NewValues 450" means
			// Sample had already reached the new set point.
			m_Controller.NewValues += delegate (object sender, EventArgs e) { m_sLog += "NewValues " + Temperature.Values["Sample"] + ";"; };
			m_Controller.SetPointReached += delegate (object sender, EventArgs e) { m_sLog += "Reached;"; };
		}

		public void Dispose()
		{
			m_MainForm.Dispose();
		}

		private Parameter Temperature
		{
			get { return m_Controller.Parameters[0]; }
		}

		private ManualControlForm Prompt()
		{
			// Single throws unless there is exactly one owned form, so each call also asserts that
			// there is only one prompt.
			return (ManualControlForm)m_MainForm.OwnedForms.Single();
		}

		private static void ClickReached(ManualControlForm prompt)
		{
			prompt.Controls.OfType<Button>().Single().PerformClick();
		}

		/// <summary>
		/// Runs the host's call on another thread while this, the UI thread, pumps messages.
		/// </summary>
		private static void OnWorker(ThreadStart call)
		{
			// An exception on the worker is stored here and asserted on the test thread, so it
			// fails the test instead of getting lost on the worker.
			Exception error = null;
			Thread worker = new Thread(delegate () { try { call(); } catch (Exception e) { error = e; } });
			worker.Start();
			// The loop waits at most 1000 joins of 5 ms, about 5 s, and pumps messages between
			// them. Calls the worker marshals to the UI thread would block forever without
			// DoEvents.
			for (int i = 0; i < 1000 && !worker.Join(5); i++)
				Application.DoEvents();
			Assert.False(worker.IsAlive);
			Assert.Null(error);
		}

		[Fact]
		public void IdentifiesItselfWithTheTemperatureParameter()
		{
			Assert.Equal("Manual Control", m_Controller.Name);
			Assert.IsType<ManualControlSettings>(m_Controller.Settings);
			// This expects a set point of 300, Sample 300 and Control 305 before any connection.
			Assert.Equal("Temperature K 300 300 305", String.Join(" ", Temperature.Name, Temperature.Unit, Temperature.SetPoint, Temperature.Values["Sample"], Temperature.Values["Control"]));
			// The parameter list is read-only, so it cannot be cleared.
			Assert.Throws<NotSupportedException>(delegate () { ((IList<Parameter>)m_Controller.Parameters).Clear(); });
		}

		[Fact]
		public void RoundFromConnectToDisconnect()
		{
			m_Controller.Connect();
			Assert.True(m_Controller.IsConnected);
			ManualControlForm prompt = Prompt();
			// Connect creates the prompt but keeps it hidden until a set point is given.
			Assert.False(prompt.Visible);

			// 300 − 273.15 = 26.85 °C, and 26.85 × 9/5 + 32 = 80.33 °F.
			string[] expected = { "300 K", "26.85 °C", "80.33 °F" };
			for (int i = 0; i < expected.Length; i++)
			{
				((ManualControlSettings)m_Controller.Settings).DisplayUnits = (ETemperatureDisplayUnits)i;
				Temperature.SetPoint = 300.0;
				Assert.True(prompt.Visible);
				Assert.Equal(expected[i], prompt.Display);
			}
			Assert.Equal("", m_sLog);

			Temperature.SetPoint = 450.0;
			// Pressing the button hides the prompt and makes Control equal to the set point.
			// NewValues then fires before SetPointReached.
			ClickReached(prompt);
			Assert.False(prompt.Visible);
			Assert.Equal(450.0, Temperature.Values["Control"]);
			Assert.Equal("NewValues 450;Reached;", m_sLog);

			// Connecting again replaces the prompt and disposes the old one.
			m_Controller.Connect();
			Assert.True(prompt.IsDisposed);
			Temperature.SetPoint = 350.0;
			Assert.True(Prompt().Visible);
			// Disconnecting with a pending set point disposes the prompt and raises no events.
			m_Controller.Disconnect();
			Assert.False(m_Controller.IsConnected);
			Assert.Empty(m_MainForm.OwnedForms);
			Assert.Equal("NewValues 450;Reached;", m_sLog);
		}

		[Fact]
		public void RoundFromAnotherThreadIsMarshalledToTheUIThread()
		{
			OnWorker(delegate () { m_Controller.Connect(); Temperature.SetPoint = 400.0; });
			ManualControlForm prompt = Prompt();
			// Although the worker made the calls, the prompt belongs to the test thread.
			Assert.False(prompt.InvokeRequired);
			Assert.Equal("400 K", prompt.Display);
			ClickReached(prompt);

			Thread disposedOn = null;
			prompt.Disposed += delegate (object sender, EventArgs e) { disposedOn = Thread.CurrentThread; };
			// 500 is never confirmed, so the log keeps only the first round.
			OnWorker(delegate () { Temperature.SetPoint = 500.0; m_Controller.Disconnect(); });
			Assert.Same(Thread.CurrentThread, disposedOn);
			Assert.False(m_Controller.IsConnected);
			Assert.Equal("NewValues 400;Reached;", m_sLog);
		}

		[Fact]
		public void SetPointOutsideTheRangeIsRefused()
		{
			m_Controller.Connect();
			Assert.Throws<ArgumentOutOfRangeException>(delegate () { Temperature.SetPoint = 199.9; });
			Assert.Throws<ArgumentOutOfRangeException>(delegate () { Temperature.SetPoint = 700.1; });
			// Refused values change neither the set point nor the prompt.
			Assert.Equal(300.0, Temperature.SetPoint);
			Assert.False(Prompt().Visible);
		}

		[Fact]
		public void DisplayUnitsCanBeRefusedAndReportChanges()
		{
			ManualControlSettings settings = (ManualControlSettings)m_Controller.Settings;
			string changed = null;
			settings.SettingChanged += delegate (object sender, System.ComponentModel.PropertyChangedEventArgs e) { changed = e.PropertyName; };
			// Cancelling Fahrenheit makes its setter throw ArgumentException, leaves the old value
			// in place and raises no SettingChanged event.
			settings.ValidatingSetting += delegate (object sender, Settings.ValidatingSettingEventArgs e) { e.Cancel = ETemperatureDisplayUnits.Fahrenheit.Equals(e.Value); };

			Assert.Throws<ArgumentException>(delegate () { settings.DisplayUnits = ETemperatureDisplayUnits.Fahrenheit; });
			Assert.Equal(ETemperatureDisplayUnits.Kelvin, settings.DisplayUnits);
			Assert.Null(changed);

			settings.DisplayUnits = ETemperatureDisplayUnits.Centigrade;
			Assert.Equal(ETemperatureDisplayUnits.Centigrade, settings.DisplayUnits);
			Assert.Equal("DisplayUnits", changed);
		}

		[Fact]
		public void SerialisedSettingsRoundTripAndClear()
		{
			((ManualControlSettings)m_Controller.Settings).DisplayUnits = ETemperatureDisplayUnits.Fahrenheit;
			string text = m_Controller.SerialisedSettings;
			Assert.Contains("<ManualControlSettings", text);

			m_Controller.SerialisedSettings = text;
			Assert.Equal(ETemperatureDisplayUnits.Kelvin, Assert.IsType<ManualControlSettings>(m_Controller.Settings).DisplayUnits);

			// An empty string removes the settings entirely. The prompt then falls back to showing
			// kelvin.
			m_Controller.SerialisedSettings = "";
			Assert.Null(m_Controller.Settings);
			Assert.Equal("", m_Controller.SerialisedSettings);
			m_Controller.Connect();
			Temperature.SetPoint = 400.0;
			Assert.Equal("400 K", Prompt().Display);
		}
	}
}
