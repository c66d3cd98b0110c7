// Stand-in for the destruction library's Explodable: a small working replacement that cuts the
// object's box into Voronoi cells, one fragment a cell.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Explodable : MonoBehaviour
{
    public enum ShatterType { Voronoi }

    public ShatterType shatterType;
    public int extraPoints;

    List<(GameObject piece, Vector2 offset)> fragments = new List<(GameObject, Vector2)>();

    public void generateFragments()
    {
        Vector2 size = GetComponent<BoxCollider2D>().size;
        float w = size.x * transform.localScale.x / 2, h = size.y * transform.localScale.y / 2;
        System.Random random = new System.Random();
        Vector2[] sites = new Vector2[extraPoints];
        for (int i = 0; i < sites.Length; i++)
            sites[i] = new Vector2(w * (float)(random.NextDouble() * 2 - 1), h * (float)(random.NextDouble() * 2 - 1));

        for (int i = 0; i < sites.Length; i++)
        {
            List<Vector2> cell = new List<Vector2> { new Vector2(-w, -h), new Vector2(w, -h), new Vector2(w, h), new Vector2(-w, h) };
            for (int j = 0; j < sites.Length; j++)
                if (j != i)
                    cell = Clip(cell, sites[i], sites[j]);
            Vector2 centre = new Vector2(cell.Average(p => p.x), cell.Average(p => p.y));

            GameObject piece = new GameObject("piece") { tag = "piece" };
            piece.SetActive(false);
            piece.AddComponent<SpriteRenderer>().sprite = GetComponent<SpriteRenderer>().sprite;
            piece.AddComponent<Rigidbody2D>();
            piece.AddComponent<PolygonCollider2D>().points = cell.Select(p => p - centre).ToArray();
            fragments.Add((piece, centre));
        }
    }

    // Keeps the part of the cell that is nearer to site than to other.
    static List<Vector2> Clip(List<Vector2> cell, Vector2 site, Vector2 other)
    {
        List<Vector2> kept = new List<Vector2>();
        Vector2 middle = (site + other) * 0.5f, normal = other - site;
        for (int k = 0; k < cell.Count; k++)
        {
            Vector2 p = cell[k], q = cell[(k + 1) % cell.Count];
            float dp = (p.x - middle.x) * normal.x + (p.y - middle.y) * normal.y;
            float dq = (q.x - middle.x) * normal.x + (q.y - middle.y) * normal.y;
            if (dp <= 0)
                kept.Add(p);
            if (dp * dq < 0)
                kept.Add(p + (q - p) * (dp / (dp - dq)));
        }
        return kept;
    }

    // Puts each fragment where its cell lies on the object, shows them and removes the object.
    public void explode()
    {
        foreach ((GameObject piece, Vector2 offset) in fragments)
        {
            piece.transform.position = transform.position + transform.rotation * offset;
            piece.SetActive(true);
        }
        Destroy(gameObject);
    }
}
