// Stand-in for Unity UI's graphics (Graphic, Text, Image, RawImage) and their mesh effects (Shadow, Outline): state only, nothing drawn
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color _color = Color.white;
		[SerializeField] Material _material;

		public virtual Color color { get { return _color; } set { _color = value; } }
		/// <summary>
		/// An unset material stays null in this stub, where Unity returns the default UI material.
		/// </summary>
		public virtual Material material { get { return _material; } set { _material = value; } }
		public virtual Material materialForRendering { get { return material; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string _text = "";
		public virtual string text { get { return _text; } set { _text = value ?? ""; } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite _sprite;
		public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
		public virtual void SetNativeSize()
		{
			// Unity divides the sprite size by pixels per unit and collapses the anchors; this
			// stub copies the rect size as is.
			if (_sprite != null && rectTransform != null) rectTransform.sizeDelta = _sprite.rect.size;
		}
	}

	public class RawImage : Graphic
	{
		[SerializeField] Texture _texture;
		public Texture texture { get { return _texture; } set { _texture = value; } }
	}

	public abstract class BaseMeshEffect : UIBehaviour { }

	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color _effectColor = new Color(0f, 0f, 0f, 0.5f);
		public Color effectColor { get { return _effectColor; } set { _effectColor = value; } }
	}

	public class Outline : Shadow { }
}
