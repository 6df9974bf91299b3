// Stand-in for Unity's UI and event system: texts, images, buttons, and a raycast that hits only what the
// host has put under the pointer. Not the real UI.
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color;
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color;
	}

	public class Button : Behaviour {
		public Image image { get { return GetComponent<Image> (); } }
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem {
		public static EventSystem current = new EventSystem ();
		public List<GameObject> underPointer = new List<GameObject> ();
		public void RaycastAll (PointerEventData eventData, List<RaycastResult> raycastResults) {
			foreach (GameObject go in underPointer)
				raycastResults.Add (new RaycastResult { gameObject = go });
		}
	}

	public class PointerEventData {
		public Vector2 position;
		public PointerEventData (EventSystem eventSystem) {}
	}

	public struct RaycastResult {
		public GameObject gameObject;
	}
}
