/*
 * Runs the shop screen and keeps its state in PlayerPrefs. Start shows ads unless "noAds" is
 * nonzero, saves each item's price, and hides an item's lookedBottles object when its "_looked"
 * key is 1. UnlookGun spends saved money to unlock an item, and ChangeGun saves the gun name that
 * LoadGun reads.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour {

	public GameObject[] unlookedBottles;

    public GameObject[] lookedBottles;

    public int[] prices;

    int amountMoney;

	void Start () {

        if(PlayerPrefs.GetInt("noAds") == 0)
        {

            ServicesManager.instance.InitializeAdmob();
            ServicesManager.instance.InitializeUnityAds();
            ServicesManager.instance.ShowInterstitialAdmob();
            ServicesManager.instance.ShowInterstitialUnityAds();
        }

        amountMoney = PlayerPrefs.GetInt("amountMoney");

        // The three arrays are matched by index, so unlookedBottles and prices need at least as
        // many entries as lookedBottles.
        for (int i = 0; i < lookedBottles.Length; i++)
        {
            PlayerPrefs.SetInt(lookedBottles[i].name + "price", prices[i]);

            if (PlayerPrefs.GetInt(unlookedBottles[i].name + "_looked") == 1)
            {
                lookedBottles[i].SetActive(false);
            }
        }

        PlayerPrefs.Save();
    }

	// Update is called once per frame
	void Update () {
        Debug.Log(PlayerPrefs.GetString("player_gun"));


	}

    public void UnlookGun(string name)
    {
        // A purchase needs the item's key to still be 0 and its saved price to be at most the
        // money held; 40 coins and a price of 30 leave 10.
        if(PlayerPrefs.GetInt(name) == 0 && PlayerPrefs.GetInt(name + "price") <= amountMoney)
        {
     
            PlayerPrefs.SetInt(name, 1);
            // GameObject.Find only finds an active object, so one with this name must be active in
            // the scene.
            GameObject.Find(name).SetActive(false);
            amountMoney -= PlayerPrefs.GetInt(name + "price");
            PlayerPrefs.SetInt("amountMoney", amountMoney);
            PlayerPrefs.Save();
        }
    }

    public void ChangeGun(string name)
    {

            PlayerPrefs.SetString("player_gun", name);
            PlayerPrefs.Save();
    }

    void ResetPlayerPrefs()
    {
        for (int i = 0; i < lookedBottles.Length; i++)
        {
            PlayerPrefs.SetInt(unlookedBottles[i].name, 0);
        }

        PlayerPrefs.Save();
    }

}
