// Stand-in for NGUI's UIScrollView: only the drag-finished notification (nothing drags it here).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public OnDragNotification onDragFinished;
}
