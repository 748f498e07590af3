// Stand-in for NGUI's UIGrid: lays its (active) children out in cells, sorted by name, from the grid's origin.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine = 0;          // 0: a single line
    public bool hideInactive = true;

    void Start() => Reposition();

    public void Reposition()
    {
        var items = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf) items.Add(child);
        }
        // Children are always sorted by ordinal name here; NGUI's UIGrid sorts only when its
        // sorting option asks for it, and that option has no field here.
        items.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < items.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i, across = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 p = items[i].localPosition;
            items[i].localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(along * cellWidth, -across * cellHeight, p.z)
                : new Vector3(across * cellWidth, -along * cellHeight, p.z);
        }
    }
}
