using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scrolls the score strip so that a frame's cell is in the visible window.
/// </summary>
public class ScrollManager : MonoBehaviour
{
    public Transform content;       // what moves; the cells' parent when not set
    public int visibleItems = 5;    // cells the window shows at once

    private List<FrameScoreManager> _items = new List<FrameScoreManager>();
    private Vector3 _contentStart;

    public void SetItemsScroll(List<FrameScoreManager> items)
    {
        _items = items;
        if (content == null && _items.Count > 0)
        {
            content = _items[0].transform.parent;
        }
        if (content)
        {
            _contentStart = content.localPosition;
        }
    }

    /// <summary>
    /// Shows the window that ends at the frame, or the first cells for the first frames.
    /// </summary>
    public void MoveToCurrentFrame(int frame)
    {
        if (content == null || _items.Count == 0)
        {
            return;
        }
        int first = Mathf.Clamp(frame - visibleItems + 1, 0, Mathf.Max(_items.Count - visibleItems, 0));
        content.localPosition = _contentStart - (_items[first].transform.localPosition - _items[0].transform.localPosition);
    }
}
