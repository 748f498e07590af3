/*
 * Shows one prop's icon sprite and its count as text in a shop cell.
 */
using UnityEngine;
using Framework.Data;
using BallGame;

public class PropShopCell : MonoBehaviour 
{
	public UISprite _propCell;
	public UILabel _propNum;
	
	public void Init(string spriteName, int num)
	{
		_propCell.spriteName = spriteName;
		_propNum.text = num.ToString();
	}
}
