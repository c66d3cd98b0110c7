/*
 * Creates and manages the object the guns shoot at. ThrowObjects builds it from prefab, adds
 * sprite, physics, collider and Explodable components, picks a numbered sprite from Resources and
 * pushes it along this transform's up axis. FixedUpdate spins the object named
 * "ThrownObject(Clone)". Once the public health reaches zero, it shatters that object, pushes the
 * fragments with ExplosionForce, schedules its removal, adds one to the saved "amountMoney" and
 * throws a new object. The static instance set in Start gives Guns and HealthBar access to health.
 */
using UnityEngine;

public class InstantiateObjects : MonoBehaviour
{

    public GameObject prefab;

    public int thrust;

    public int health = 100;

    float revSpeed = 150f;


    float timer;

    bool check;

    bool first;

    Explodable _explode;

    /// <summary>
    /// explode marks an explosion that has just happened, and timerExplode means a collider-removal
    /// pass is waiting for timer; because it starts true, the first FixedUpdate runs one pass.
    /// </summary>
    bool explode, timerExplode = true;

    public int objectNumber;

    int amountMoney;


    public static InstantiateObjects instance { get; set; }

    private void Start()
    {
        instance = this;
        ThrowObjects();
    }

    private void FixedUpdate()
    {

        if (GameObject.Find("ThrownObject(Clone)") != null)
        {
            _explode = GameObject.Find("ThrownObject(Clone)").GetComponent<Explodable>();
        }

        if (GameObject.Find("ThrownObject(Clone)") != null)
        {
            Rigidbody2D rb = GameObject.Find("ThrownObject(Clone)").GetComponent<Rigidbody2D>();

            rb.MoveRotation(rb.rotation + revSpeed * Time.fixedDeltaTime);
        }

        // ThrowObjects sets health back to 100, so this block runs once for each destroyed object.
        if (health <= 0)
        {
            if (GameObject.Find("ThrownObject(Clone)") != null)
            {

                _explode.generateFragments();
                _explode.explode();

                GameObject.Find("ExplodeForce").GetComponent<ExplosionForce>().doExplosion(GameObject.Find("ThrownObject(Clone)").transform.position);

                explode = true;


                Destroy(GameObject.Find("ThrownObject(Clone)"), 1f);
                GameManager.instance.Destrunction();
                amountMoney = PlayerPrefs.GetInt("amountMoney");
                amountMoney++;
                PlayerPrefs.SetInt("amountMoney", amountMoney);
                PlayerPrefs.Save();
            }

            ThrowObjects();
        }

        if (explode)
        {
            if (!timerExplode)
            {
                // The explosion frame sets timer 0.15 s ahead, so the pass below waits that long
                // before stripping the fragments' colliders.
                timer = Time.time + 0.15f;
                timerExplode = true;
                explode = false;
            }
        }

        if (timerExplode)
        {
            if (timer < Time.time)
            { 
                GameObject[] objs = GameObject.FindGameObjectsWithTag("piece");
                foreach (GameObject obj in objs)
                {
                    // Only the PolygonCollider2D is removed from each "piece"-tagged object; the
                    // object itself stays in the scene.
                    Destroy(obj.GetComponent<PolygonCollider2D>());
                }

                timerExplode = false;
            }
        }

    }

    public void ThrowObjects()
    {
       
        health = 100;

        GameObject thrownObject = Instantiate(prefab, transform.position, Quaternion.identity);
        thrownObject.AddComponent<SpriteRenderer>();
        thrownObject.AddComponent<Rigidbody2D>();
        thrownObject.AddComponent<BoxCollider2D>();
        thrownObject.AddComponent<Explodable>();

        

        thrownObject.GetComponent<Explodable>().shatterType = Explodable.ShatterType.Voronoi;
        thrownObject.GetComponent<Explodable>().extraPoints = 10;
        thrownObject.GetComponent<BoxCollider2D>().size = new Vector2(2.25f, 2.25f);
        thrownObject.GetComponent<Rigidbody2D>().mass = 1.1f;
        objectNumber++;

        // The counter is incremented before this check, so the first throw loads "object1" and
        // later throws cycle through "object0" to "object89".
        if (objectNumber == 90)
        {
            objectNumber = 0;
        }

        Sprite sprite = Resources.Load<Sprite>("object" + objectNumber);
        
        Rigidbody2D rb = thrownObject.GetComponent<Rigidbody2D>();

        thrownObject.GetComponent<SpriteRenderer>().sprite = sprite;

        // The force is applied in a single call, so launch speed depends on thrust, the 1.1 mass
        // and the physics step.
        rb.AddForce(transform.up * thrust);

    }
}
