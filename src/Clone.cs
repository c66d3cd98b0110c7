/*
 * Reacts to contacts with the object carrying this component. A bullet hit turns the bullet into a
 * brief enlarged red fragment, costs 15 health and adds 25 score. Touching a border loads the
 * GameOver scene, and touching a piece disables that piece's polygon collider.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Clone : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "bullet")
        {
            collision.gameObject.GetComponent<SpriteRenderer>().color = Color.red;
            collision.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("small_part");
            collision.gameObject.GetComponent<Transform>().localScale = new Vector3(1.5f, 1.5f, 1.5f);
            // The 0.15 s delay lets the red fragment sprite show before the bullet is removed.
            Destroy(collision.gameObject, 0.15f);
            InstantiateObjects.instance.health -= 15;
            GameManager.instance.score += 25;
        }
        if (collision.gameObject.tag == "border")
        {
            SceneManager.LoadScene("GameOver");
        }
        if (collision.gameObject.tag == "piece")
        {
            collision.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
        }
    }
}
