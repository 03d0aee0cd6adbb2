// Stand-in for NGUI (UI events): a callback that buttons, sliders and scripts run; an empty one does nothing.
using System.Collections.Generic;

[System.Serializable]
public class EventDelegate {
	public delegate void Callback();

	Callback callback;

	public EventDelegate() {
	}

	public EventDelegate(Callback call) {
		callback = call;
	}

	public void Execute() {
		if(callback != null) {
			callback();
		}
	}

	// Runs every delegate of the list; a copy, so a callback may change the list.
	public static void Execute(List<EventDelegate> list) {
		if(list == null) {
			return;
		}
		foreach(EventDelegate d in list.ToArray()) {
			if(d != null) {
				d.Execute();
			}
		}
	}
}
