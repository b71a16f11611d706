// Stand-in for the event part of the Ultimate Mobile plug-in (UnionAssets.FLE): CEvent carries a
// dispatched event's name and data, and EventDispatcher keeps listeners by event name.
using System.Collections.Generic;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public string name;
		public object data;
		public object dispatcher;
		public CEvent(string name, object data, object dispatcher) { this.name = name; this.data = data; this.dispatcher = dispatcher; }
	}

	public class EventDispatcher
	{
		readonly Dictionary<string, List<EventHandlerFunction>> m_kPlain = new Dictionary<string, List<EventHandlerFunction>>();
		readonly Dictionary<string, List<DataEventHandlerFunction>> m_kData = new Dictionary<string, List<DataEventHandlerFunction>>();

		public void addEventListener(string eventName, EventHandlerFunction handler) { Get(m_kPlain, eventName).Add(handler); }
		public void addEventListener(string eventName, DataEventHandlerFunction handler) { Get(m_kData, eventName).Add(handler); }

		public void dispatch(string eventName) { dispatch(eventName, null); }
		public void dispatch(string eventName, object data)
		{
			foreach (EventHandlerFunction f in Get(m_kPlain, eventName).ToArray()) f();
			var e = new CEvent(eventName, data, this);
			foreach (DataEventHandlerFunction f in Get(m_kData, eventName).ToArray()) f(e);
		}

		static List<T> Get<T>(Dictionary<string, List<T>> k, string stName)
		{
			List<T> l;
			if (!k.TryGetValue(stName, out l)) k[stName] = l = new List<T>();
			return l;
		}
	}
}
