// Stand-in for the Unity engine: the UI components the level uses. Nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 delta;
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Has no members here, unlike Unity's SceneManager, which loads scenes.
	/// </summary>
	public static class SceneManager { }
}

namespace UnityStandardAssets.ImageEffects
{
	public class Blur : UnityEngine.Behaviour { }
}
