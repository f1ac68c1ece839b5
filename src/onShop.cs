/*
 * Fills the shop's coin and Revive labels from GameData when init is called, then has the player
 * equip its item.
 */
using UnityEngine;
using UnityEngine.UI;

public class onShop : MonoBehaviour
{
	public static onShop instance;
	public Text coinText;
	public Text reviveText;

	void Awake()
	{
		instance = this;
	}

	public void init()
	{
		coinText.text = GameData.instance.getCoin.ToString();
		reviveText.text = GameData.instance.getConsumableItem("Revive").ToString();
		PlayerControl.instance.equipItem();
	}
}
