// Stand-in for the engine's RectTransform: a Transform with a rectangle, its anchors held together
// at the parent's centre and its pivot at its own centre.
namespace UnityEngine
{
	public partial class RectTransform : Transform
	{
		private Vector2 _sizeDelta = new Vector2(100, 100);

		public Vector2 sizeDelta
		{
			get { return _sizeDelta; }
			set { _sizeDelta = value; }
		}

		/// <summary>The pivot's position relative to the anchors: the local x and y.</summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		/// <summary>The rectangle in local space, centred on the pivot.</summary>
		public Rect rect
		{
			get { return new Rect(-_sizeDelta.x / 2, -_sizeDelta.y / 2, _sizeDelta.x, _sizeDelta.y); }
		}
	}
}
