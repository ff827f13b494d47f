using System.Collections.Generic;

/// <summary>
/// The game's event bus. Listeners may add or remove listeners while being called, so a copy of
/// the list is called.
/// </summary>
public static class EventHandler
{
	private static Dictionary<EEventID, List<Callback>> m_pszListeners = new Dictionary<EEventID, List<Callback>>();

	public static void AddListener(EEventID id, Callback listener)
	{
		List<Callback> list;
		if (!m_pszListeners.TryGetValue(id, out list))
			m_pszListeners[id] = list = new List<Callback>();
		list.Add(listener);
	}

	public static void RemoveListener(EEventID id, Callback listener)
	{
		List<Callback> list;
		if (m_pszListeners.TryGetValue(id, out list))
			list.Remove(listener);
	}

	public static void TriggerEvent(EEventID id, object data = null)
	{
		List<Callback> list;
		if (m_pszListeners.TryGetValue(id, out list))
			foreach (Callback listener in list.ToArray())
				listener(data);
	}
}
