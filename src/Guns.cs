/*
 * Aims a gun at the current thrown object and fires bullets at it from touch or keyboard input.
 * The same script runs on two guns, which it tells apart by their GameObject names
 * "gun_player_first" and "gun_player_second". Each frame Update finds the object named
 * "ThrownObject(Clone)", stores its Transform and turns toward it. Shoot fires along that stored
 * Transform, so no bullet leaves before a target has been found. A shot also sets the "fire"
 * integer on the matching fire animator and plays a sound through GameManager. While the health in
 * InstantiateObjects is zero or below, firing is held back.
 */
using UnityEngine;

public class Guns : MonoBehaviour
{
    public Animation anim;

    private Transform targetTransform;
    public GameObject bulletPrefab;
    public Transform bulletPosition;
    public float bulletSpeed;

    /// <summary>
    /// Earliest time a shot is allowed, since every fire check needs timer &lt; Time.time; it only
    /// moves forward while health is zero or below.
    /// </summary>
    private float timer;

    private Transform p1Paddle, p2Paddle;
    private Rect p1Zone, p2Zone;

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animation>();

        // Left half of the screen in pixels; on a 1920-wide screen, touches with x from 0 up to
        // 960 fall inside it.
        p1Zone = new Rect(0, 0, Screen.width * 0.5f, Screen.height);
        p2Zone = new Rect(Screen.width*0.5f, 0, Screen.width * 0.5f, Screen.height);
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                // A touch inside p1Zone can only fire the first gun, and every other touch goes to
                // the second gun's branch.
                if (p1Zone.Contains(touch.position))
                {
                    if (gameObject.name == "gun_player_first")
                    {
                        // Only a touch's first frame fires, so holding a finger down fires once; a
                        // Stationary phase later resets the animator's "fire" value to 0.
                        if (Input.GetTouch(i).phase == TouchPhase.Began && timer < Time.time)
                        {
                            Shoot();
                            GameObject.Find("fireAnim_first").GetComponent<Animator>().SetInteger("fire", 1);
                            Debug.Log("YEAHH!");
                        }
                        if (Input.GetTouch(i).phase == TouchPhase.Stationary)
                        {
                            GameObject.Find("fireAnim_first").GetComponent<Animator>().SetInteger("fire", 0);
                        }
                    }
                }
                else
                {
                    if (gameObject.name == "gun_player_second")
                    {
                        if (Input.GetTouch(i).phase == TouchPhase.Began && timer < Time.time)
                        {
                            Shoot();
                            GameObject.Find("fireAnim_second").GetComponent<Animator>().SetInteger("fire", 1);
                            Debug.Log("YEAHH!");
                        }
                        if (Input.GetTouch(i).phase == TouchPhase.Stationary)
                        {
                            GameObject.Find("fireAnim_second").GetComponent<Animator>().SetInteger("fire", 0);
                        }
                    }
                }
            }


        }

        if (InstantiateObjects.instance.health <= 0)
        {
            // Repeated every frame while health is zero or below, so firing stays blocked until
            // 0.4 s after a new object restores health.
            timer = Time.time + 0.4f;
        }

        if (GameObject.Find("ThrownObject(Clone)") != null)
        {

            targetTransform = GameObject.Find("ThrownObject(Clone)").GetComponent<Transform>();
            // The Slerp fraction is 50 times deltaTime: at 60 fps that is about 0.83 of the
            // remaining turn each frame, and at frame times of 0.02 s or more Slerp clamps the
            // fraction to 1 and snaps.
            LookTowardObject( targetTransform, 50);

        }

        // Keyboard firing uses Space for the first gun and Z for the second, and releasing the key
        // resets that gun's animator to 0.
        if (gameObject.name == "gun_player_first")
        {
            if (Input.GetKeyDown(KeyCode.Space) && timer < Time.time)
            {
                Shoot();
                GameObject.Find("fireAnim_first").GetComponent<Animator>().SetInteger("fire", 1);
                Debug.Log("YEAHH!");


            }
            if (Input.GetKeyUp(KeyCode.Space))
            {
                GameObject.Find("fireAnim_first").GetComponent<Animator>().SetInteger("fire", 0);

            }
        }

        if (gameObject.name == "gun_player_second")
        {

            if (Input.GetKeyDown(KeyCode.Z) && timer < Time.time)
            {
                Shoot();
                GameObject.Find("fireAnim_second").GetComponent<Animator>().SetInteger("fire", 1);
                Debug.Log("YEAHH!");


            }
            if (Input.GetKeyUp(KeyCode.Z))
            {
                GameObject.Find("fireAnim_second").GetComponent<Animator>().SetInteger("fire", 0);
            }
        }
    }

    void LookTowardObject(Transform target, float speed)
    {
        Vector3 vectorToTarget = target.position - transform.position;

        // Angle of the offset from the +x axis; a target straight above gives 90, so the gun's
        // local x axis ends up pointing at the target.
        float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;

        Quaternion towardTarget = Quaternion.AngleAxis(angle, Vector3.forward);

        transform.rotation = Quaternion.Slerp(transform.rotation, towardTarget, Time.deltaTime * speed);
    }

    public void Shoot()
    {
        // Until a thrown object has been found there is nothing to aim at.
        if (targetTransform == null)
        {
            return;
        }

        // Assigning to a Vector2 drops z, and normalizing makes bullet speed independent of
        // distance: an offset of (3, 4) becomes (0.6, 0.8), which gives a velocity of (6, 8) when
        // bulletSpeed is 10.
        Vector2 bulletDirection = targetTransform.position - transform.position;
        bulletDirection.Normalize();

        // The bullet spawns at bulletPosition, but its direction is measured from the gun's own
        // position.
        GameObject bullet = Instantiate(bulletPrefab, bulletPosition.position, Quaternion.identity);
        bullet.GetComponent<Rigidbody2D>().velocity = bulletDirection * bulletSpeed;

        GetComponent<Animation>().Play();
        GameManager.instance.ShootSound();
        // The bullet is removed 2 seconds after firing, whatever it has hit.
        Destroy(bullet, 2);

    }
}
