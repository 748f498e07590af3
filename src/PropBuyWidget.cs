using UnityEngine;
using Framework.Data;

/// <summary>
/// Component with no behaviour yet; Start does nothing.
/// </summary>
public class PropBuyWidget : MonoBehaviour 
{

    // Use this for initialization
    void Start()
    {
		
    }



}
