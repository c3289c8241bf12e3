// Stand-in for the engine's TextAsset: a text file asset.
namespace UnityEngine
{
	public partial class TextAsset : Object
	{
		private readonly string _text;

		public TextAsset(string text)
		{
			_text = text;
		}

		public string text
		{
			get { return _text; }
		}
	}
}
