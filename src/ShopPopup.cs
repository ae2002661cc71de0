/*
 * "Popup_Shop": the shop window as opened by UIControlManager.ShowPopupShop. It has no behaviour
 * of its own beyond WindowPanel's opening and closing.
 */
public class ShopPopup : WindowPanel
{
}
