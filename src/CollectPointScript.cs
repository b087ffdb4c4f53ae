/*
 * When a collider tagged "Dino" enters this trigger, this adds one point to the Dino found at
 * wake-up and destroys this object's parent.
 */
using UnityEngine;

public class CollectPointScript : MonoBehaviour
{
    Dino dino;

    void Awake()
    {
        dino = GameObject.Find("Dino").GetComponent<Dino>();
        if (dino == null)
        {
            Debug.LogError("Dino jest nikim :(");
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Dino")
        {
            dino.PointsCollected();
            Destroy(transform.parent.gameObject);
        }

    }
}
