// Stand-in for HorizontalScrollSnap of Unity UI Extensions: each drag of the ScrollRect on the same object turns one page.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class SelectionPageChangedEvent : UnityEvent<int> { }

    public class HorizontalScrollSnap : MonoBehaviour
    {
        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();
        internal int _currentPage;
        ScrollRect scroll;
        float snappedX;

        void Awake()
        {
            scroll = GetComponent<ScrollRect>();
            snappedX = scroll.content.anchoredPosition.x;
            scroll.onValueChanged.AddListener(_ => Moved());
        }

        void Moved()
        {
            RectTransform content = scroll.content;
            float dx = content.anchoredPosition.x - snappedX;
            if (dx == 0)
            {
                return;
            }
            _currentPage = Mathf.Clamp(_currentPage + (dx < 0 ? 1 : -1), 0, content.childCount - 1);
            snappedX = -content.GetChild(_currentPage).localPosition.x;
            // Jumps to the page at once, whereas the Unity UI Extensions control animates the
            // content toward it.
            content.anchoredPosition = new Vector2(snappedX, content.anchoredPosition.y);
            scroll.velocity = Vector2.zero;
            OnSelectionPageChangedEvent.Invoke(_currentPage);
        }
    }
}
