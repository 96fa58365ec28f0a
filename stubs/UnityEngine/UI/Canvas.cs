// Stand-in for Unity's Canvas and CanvasGroup (UnityEngine namespace): state only, nothing drawn
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		[SerializeField] Camera _worldCamera;
		public Camera worldCamera { get { return _worldCamera; } set { _worldCamera = value; } }
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] bool _blocksRaycasts = true;
		public bool blocksRaycasts { get { return _blocksRaycasts; } set { _blocksRaycasts = value; } }
	}
}
