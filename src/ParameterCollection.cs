using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalviRel.DeviceInterface
{
	/// <summary>
	/// A read-only view of a controller's parameters.
	/// </summary>
	public class ParameterCollection : ReadOnlyCollection<Parameter>
	{
		internal ParameterCollection(IList<Parameter> list)
			: base(list)
		{
		}

		/// <summary>
		/// The controller's own list; ReadOnlyCollection is a view of the same list.
		/// </summary>
		public class EditableParameterCollection : Collection<Parameter>
		{
			private ParameterCollection m_ReadOnlyCollection;

			public EditableParameterCollection()
			{
				m_ReadOnlyCollection = new ParameterCollection(Items);
			}

			public ParameterCollection ReadOnlyCollection
			{
				get { return m_ReadOnlyCollection; }
			}
		}
	}
}
