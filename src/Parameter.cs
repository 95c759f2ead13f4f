using System;
using System.Collections.Generic;

namespace JalviRel.DeviceInterface
{
	/// <summary>
	/// A controlled quantity: its set point, limited to a range, and its current values by name.
	/// </summary>
	public class Parameter
	{
		private string m_sName;
		private string m_sUnit;
		private double m_dMinimum;
		private double m_dMaximum;
		private double m_dSetPoint;
		private Dictionary<string, double> m_Values;

		/// <param name="values">Kept, not copied: the controller updates it in place.</param>
		public Parameter(string name, string unit, double minimum, double maximum, Dictionary<string, double> values)
		{
			m_sName = name;
			m_sUnit = unit;
			m_dMinimum = minimum;
			m_dMaximum = maximum;
			m_Values = values;
		}

		public string Name
		{
			get { return m_sName; }
		}

		public string Unit
		{
			get { return m_sUnit; }
		}

		public Dictionary<string, double> Values
		{
			get { return m_Values; }
		}

		/// <summary>
		/// A value outside the range is refused; every stored value raises SetPointChanged.
		/// </summary>
		public double SetPoint
		{
			get { return m_dSetPoint; }
			set
			{
				if (value < m_dMinimum || value > m_dMaximum)
					throw new ArgumentOutOfRangeException("SetPoint", value, "The set point is outside the range.");

				m_dSetPoint = value;
				OnSetPointChanged(EventArgs.Empty);
			}
		}

		#region events
		public event EventHandler SetPointChanged;
		protected void OnSetPointChanged(EventArgs e)
		{
			if (SetPointChanged != null)
				SetPointChanged(this, e);
		}
		#endregion
	}
}
