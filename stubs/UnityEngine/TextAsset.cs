// Stand-in for the Unity engine: the text asset, the form a preset takes in Resources (only vp_ComponentPreset reads one).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset(string text) { this.text = text; }
	}
}
