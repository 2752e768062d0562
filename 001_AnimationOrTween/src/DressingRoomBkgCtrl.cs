/*
 * Tints a background sprite with one of five inspector colors chosen by a code.
 */
using UnityEngine;

public class DressingRoomBkgCtrl : MonoBehaviour 
{
    public UISprite bkgSprite;
	
	public Color vipColor;
	public Color starShopColor;
	public Color loverColor;	
	public Color discountColor;
	public Color friendsColor;
	
	public void SetDressingRoomBkg(int color)
	{
		// Codes 0 to 4 pick vip, star shop, lover, discount and friends; any other code leaves the
		// color unchanged.
		switch(color)
		{
			case 0:
				SetBkgColor(vipColor);
				break;
			case 1:
				SetBkgColor(starShopColor);
				break;
			case 2:
				SetBkgColor(loverColor);
				break;
			case 3:
				SetBkgColor(discountColor);
				break;
			case 4:
				SetBkgColor(friendsColor);
				break;
			default:
				break;
		}
	}
	
	void SetBkgColor(Color color)
	{
		bkgSprite.color = color;
	}
}
