/*
 * Editor-only helper that runs while the object is selected and SupportAnim is ticked. It fills
 * m_frRUNRIGHT with child UISprites that use the named atlas and sprite, then clears the flag so
 * the scan runs once per tick.
 */
using UnityEngine;

/// <summary>
/// 在图集文件查找指定精灵
/// 运行前提
/// 1.处理Altas图集时 必须修改Image 帧处理模式为CompressedMobile<br></br>
/// 2.只能在Editor模式有效 打包资源时将脚本挂节点删除<br/>
/// </summary>
public class FindSpriteInAltas : MonoBehaviour {
    //图集名称
    public string AltasName;
    //精灵名称--->加载指定精灵名称
	public string SpriteName;

    public bool SupportAnim = false;
    //---->用于漫游游戏序列图帧存储
	public UISprite[] m_frRUNRIGHT; 

    void OnDrawGizmosSelected()
    {
        if (!SupportAnim)
            return;

        // Clears every slot first, so slots with no match stay null instead of keeping stale
        // sprites.
        for (int i = 0; i < m_frRUNRIGHT.Length; i++)
        {
            m_frRUNRIGHT[i] = null;
        }

        // Passing true also collects inactive children, in hierarchy order, which sets the frame
        // order.
        var mySprites = this.gameObject.GetComponentsInChildren<UISprite>(true);
        int frame = 0;
        for (int j = 0; j < mySprites.Length; j++)
        {
            UISprite item = mySprites[j];
            if (item.atlas != null && item.atlas.name == AltasName)
            {
                if (item.spriteName == SpriteName)
                {
                    // Matches beyond the array length set in the inspector are dropped.
                    if (frame < m_frRUNRIGHT.Length)
                    {
                        m_frRUNRIGHT[frame] = item;
                        frame++;
                    }
                }
            }
        }

        SupportAnim = false;
    }
}
