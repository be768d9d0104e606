// Stand-in for Unity's UnityEngine.EventSystems: the tap the host delivers (EngineLoop.Click).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        // Where the tap is: the tapped object's position.
        public Vector2 position { get; set; }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
