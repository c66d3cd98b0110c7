/*
 * Sets this UI Image's sprite from Resources using the name saved under "player_gun", or uses the
 * "gun" sprite when no name is stored.
 */
using UnityEngine;

public class LoadGun : MonoBehaviour {
    private void Start()
    {
        if (PlayerPrefs.GetString("player_gun", "null") != "null")
        {
            gameObject.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(PlayerPrefs.GetString("player_gun"));
        }
        else
        {
            gameObject.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("gun");
        }
    }
}
