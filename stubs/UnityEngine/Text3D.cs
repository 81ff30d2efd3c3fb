// Stand-in for the engine: text drawn in the 3D world (TextMesh) and on screen (GUIText); no pixels.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
		public int fontSize;
	}

	public class GUIText : Behaviour
	{
		public string text;
	}
}
