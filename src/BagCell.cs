/*
 * Shows one item, with the icon sprite chosen by name and the count as text.
 */
using UnityEngine;

public class BagCell : MonoBehaviour {

    public UISprite Icon;
    public UILabel lable;
    public void Init(string icon, int count)
    {
        Icon.spriteName = icon;
        lable.text = count.ToString();
    }
}
