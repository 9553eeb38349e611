/*
 * Copies Unity's touches into a static list each frame so other code can read them through static
 * members. Reading touches or calling GetTouch removes entries, so later reads in the same frame
 * see fewer touches and a lower touchCount.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeviceInputManager : MonoBehaviour {

	public class TouchWrapper
	{
		public Touch m_sTouch;
		public int id;
	}
	static List<Touch> currentTouch = new List<Touch>();
	void Update () {
		currentTouch.Clear();
		for(int i = 0; i < Input.touchCount; i ++) {
			currentTouch.Add(Input.touches[i]);
		}
	}

	public static int touchCount {
		get {
			return currentTouch.Count;
		}
	}

	public static Touch[] touches {
		get {
			Touch[] t = currentTouch.ToArray();
			currentTouch.Clear();
			return t;
		}
	}

	public static Touch GetTouch(int i) {
		Touch t = currentTouch[i];
		currentTouch.RemoveAt(i);
		return t;
	}

}
