/*
 * Stores the temperature display unit for the manual controller. Setting DisplayUnits raises a
 * validating event first, which can veto the value. It then stores the value and raises a change
 * notification.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace JalviRel.DeviceInterface.ManualControl
{
	public class ManualControlSettings : Settings
	{
		public enum ETemperatureDisplayUnits
		{
			Kelvin, Centigrade, Fahrenheit
		};

		private ETemperatureDisplayUnits m_eDisplayUnits;

		#region Configuration settings

		/// <summary>
		/// Browsable(false) hides the unit from property grids, and XmlIgnore keeps XmlSerializer
		/// from writing it.
		/// </summary>
		[Description("Select the units for displaying temperature."), Category("Display"), DisplayName("1. Display Units"), DefaultValue(ETemperatureDisplayUnits.Kelvin), Browsable(false), XmlIgnore()]
		public ETemperatureDisplayUnits DisplayUnits
		{
			get { return m_eDisplayUnits; }
			set
			{
				string propertyName = "DisplayUnits";

				BeforePropertySet(value, propertyName);
				m_eDisplayUnits = value;
				AfterPropertySet(propertyName);
			}
		}

		private void BeforePropertySet(Object value, string sPropertyName)
		{
			Settings.ValidatingSettingEventArgs e = new Settings.ValidatingSettingEventArgs(sPropertyName, value);
			OnValidatingSetting(e);
			// Throwing before the field is assigned keeps the old unit and skips the change
			// notification.
			if (e.Cancel)
			{
				throw new System.ArgumentException("This value is not valid for this setting", sPropertyName);
			}
		}

		private void AfterPropertySet(string sPropertyName)
		{
			OnSettingChanged(new PropertyChangedEventArgs(sPropertyName));
		}
		#endregion
	}
}
