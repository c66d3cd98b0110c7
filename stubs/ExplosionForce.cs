// Stand-in for the destruction library's ExplosionForce: a small working replacement.
using UnityEngine;

public class ExplosionForce : MonoBehaviour
{
    public float force, radius;

    // Pushes every active body within radius straight away from position.
    public void doExplosion(Vector3 position)
    {
        foreach (Rigidbody2D body in FindObjectsOfType<Rigidbody2D>())
        {
            Vector2 away = body.transform.position - position;
            if (away.magnitude > radius)
                continue;
            away.Normalize();
            body.AddForce(away * force);
        }
    }
}
