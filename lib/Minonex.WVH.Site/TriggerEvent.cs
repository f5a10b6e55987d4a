using System;

namespace Minonex.WVH.Site
{
	/// <summary>
	/// An engine event that handlers subscribe to, by name ("PreDeleteOrgEvent",
	/// "PostDeleteOrgEvent"...): two events of one name are the same event.
	/// </summary>
	[Serializable]
	public class TriggerEvent
	{
		private string m_name;

		public TriggerEvent(string name)
		{
			m_name = name;
		}

		public string Name
		{
			get { return m_name; }
		}

		public override bool Equals(object obj)
		{
			TriggerEvent other = obj as TriggerEvent;
			return other != null && String.Compare(m_name, other.m_name, true) == 0;
		}

		public override int GetHashCode()
		{
			return m_name == null ? 0 : m_name.ToLower().GetHashCode();
		}

		public override string ToString()
		{
			return m_name;
		}
	}
}
