// Stand-in for the engine: the UI event system, which knows the selected UI object.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }
		// Nothing selects here: host clicks press buttons without selecting them.
		public GameObject currentSelectedGameObject { get; private set; }
		void OnEnable() { current = this; }
		void OnDisable() { if (current == this) current = null; }
	}
}
