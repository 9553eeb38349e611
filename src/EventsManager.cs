/*
 * Queues events by type and delivers them to registered listeners once per frame from Update.
 * InvokeEvent only adds to the queue; Update sends each queued event to a copy of its listener
 * list and then drops the delivered entries. Listener removal asked for during delivery is
 * deferred through mbUpdating and applied after the loop. The Instance getter finds or creates a
 * persistent EventsManager GameObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class EventsManager : MonoBehaviour
{

	public static EventsManager _instance = null;
	struct LocalEventArgs 
	{
		public E_EVENT_TYPES miType;
		public EventArgs mrefEventArgs;

		public LocalEventArgs(E_EVENT_TYPES _type, EventArgs _args) {
			miType = _type;
			mrefEventArgs = _args;
		}
	}
	
	Dictionary<E_EVENT_TYPES, List<EventListener>> listeners = new Dictionary<E_EVENT_TYPES, List<EventListener>>();
	List<LocalEventArgs> eventsList = new List<LocalEventArgs>();
	

	private bool mbUpdating = false;
	private List<EventListener> mlListenerToRemoveQueue = new List<EventListener>();
	private List<E_EVENT_TYPES> mlEventToInvokeQueue = new List<E_EVENT_TYPES>();

	public static EventsManager Instance {
		get {
			if(_instance == null)
			{
				GameObject go = GameObject.Find("EventsManager");
				if(go != null)  
				{	// if events manager exists - take its script
					_instance = go.GetComponent<EventsManager>();
				}
				if (_instance == null) 
				{
					GameObject EventManagergo = new GameObject("EventsManager");
					_instance = EventManagergo.AddComponent<EventsManager>();
					DontDestroyOnLoad(EventManagergo);
				}
			}
			
			return _instance;
		}
	}

	// Use this for initialization
	private void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
		
		if(eventsList.Count <= 0) {
			return ;
		}
		mlListenerToRemoveQueue.Clear();
		mlEventToInvokeQueue.Clear();
		
		mbUpdating = true;

		// Handlers that call InvokeEvent here add to eventsList; copies are enumerated, and those
		// new events stay queued for the next frame.
		int deliveredCount = eventsList.Count;
		foreach( LocalEventArgs ea in eventsList.ToArray()) {
			if(listeners.ContainsKey(ea.miType) && listeners[ea.miType] != null)
				foreach(EventListener listener in listeners[ea.miType].ToArray())
					listener.HandleEvent(ea.mrefEventArgs);

		}
		eventsList.RemoveRange(0, deliveredCount);

		mbUpdating = false;

		// Removals queued while mbUpdating was true are applied now, and they take the immediate
		// path because the flag is already false.
		if(mlListenerToRemoveQueue.Count > 0) {
			foreach(EventListener Listener in mlListenerToRemoveQueue) {
				this.RemoveListener(Listener);
			}
			mlListenerToRemoveQueue.Clear();
		}
	}

	protected void OnApplicationQuit() {
		GameObject go = GameObject.Find("EventsManager");
		if(go != null)
			GameObject.Destroy(go);
		_instance = null;
	}

	public int InvokeBroadCastEvent(E_EVENT_TYPES _event) {
		return InvokeEvent(_event, new BroadCastEventArgs(_event));
	}

	public int InvokeEvent(E_EVENT_TYPES _event, EventArgs _args) {

		if(eventsList == null) {
			eventsList = new List<LocalEventArgs>();
		}

		// An event whose type is already queued is dropped along with its arguments. For example,
		// two InvokeEvent calls for one type before Update give each listener one HandleEvent
		// call, with the first call's arguments.
		bool isKeyFound = false;
		foreach( LocalEventArgs eArgs in eventsList ) {
			if ( eArgs.miType == _event ) {
				isKeyFound = true;
				break;
			}
		}

		if(!isKeyFound) {
			eventsList.Add(new LocalEventArgs(_event, _args));
		}

		// The result is 0 whether or not the event was queued.
		return 0;
	}
	
	

	/// <summary>
	/// Duplicates are not checked, so a listener added twice for one type is called twice per
	/// event.
	/// </summary>
	public void AddListener(EventListener listener, E_EVENT_TYPES _event) {
		if(!listeners.ContainsKey(_event) || listeners[_event] == null)
			listeners[_event] = new List<EventListener>();
		listeners[_event].Add(listener);
	}

	
	public void RemoveListener(EventListener listener) {
		if(mbUpdating)
		{
			mlListenerToRemoveQueue.Add(listener);
			return ;
		}

		// Removes one occurrence of the listener from the list of every event type.
		foreach(E_EVENT_TYPES _event in listeners.Keys){
			if(listeners[_event].Contains(listener)) {
				listeners[_event].Remove(listener);
			}
		}
	}

	/// <summary>
	/// Removes the listener for this one type only, and does nothing if the type was never
	/// registered.
	/// </summary>
	public void RemoveListener(EventListener listener, E_EVENT_TYPES _event) {
		if(!listeners.ContainsKey(_event) || listeners[_event] == null)
			return;
		listeners[_event].Remove(listener);
	}
	
}//end EventsManager
