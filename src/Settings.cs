using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace JalviRel.DeviceInterface
{
	/// <summary>
	/// Base of a controller's settings: a listener can refuse a value before it is stored and is
	/// told after it changed; the settings go to and from XML text.
	/// </summary>
	public abstract class Settings
	{
		/// <summary>
		/// The property's name and proposed value; setting Cancel refuses the value.
		/// </summary>
		public class ValidatingSettingEventArgs : CancelEventArgs
		{
			private string m_sPropertyName;
			private object m_Value;

			public ValidatingSettingEventArgs(string propertyName, object value)
			{
				m_sPropertyName = propertyName;
				m_Value = value;
			}

			public string PropertyName
			{
				get { return m_sPropertyName; }
			}

			public object Value
			{
				get { return m_Value; }
			}
		}

		public delegate void ValidatingSettingEventHandler(object sender, ValidatingSettingEventArgs e);

		#region events
		public event ValidatingSettingEventHandler ValidatingSetting;
		protected void OnValidatingSetting(ValidatingSettingEventArgs e)
		{
			if (ValidatingSetting != null)
				ValidatingSetting(this, e);
		}

		public event PropertyChangedEventHandler SettingChanged;
		protected void OnSettingChanged(PropertyChangedEventArgs e)
		{
			if (SettingChanged != null)
				SettingChanged(this, e);
		}
		#endregion

		#region serialisation
		/// <summary>
		/// The settings as XML text of their own type.
		/// </summary>
		public static string Serialize(Settings settings)
		{
			XmlSerializer serializer = new XmlSerializer(settings.GetType());
			using (StringWriter writer = new StringWriter())
			{
				serializer.Serialize(writer, settings);
				return writer.ToString();
			}
		}

		/// <summary>
		/// Reads settings of the given type back from text made by Serialize.
		/// </summary>
		public static Settings Deserialize(Type type, string text)
		{
			XmlSerializer serializer = new XmlSerializer(type);
			using (StringReader reader = new StringReader(text))
			{
				return (Settings)serializer.Deserialize(reader);
			}
		}
		#endregion
	}
}
