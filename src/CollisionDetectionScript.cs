/*
 * Finds the Dino component on this object or a parent at start, then receives trigger enter and
 * exit events and checks whether the other collider is tagged "ground".
 */
using UnityEngine;

public class CollisionDetectionScript : MonoBehaviour
{
    public bool changeMovement;

    float direction;

    [SerializeField]
    Dino dino;


    // Start is called before the first frame update
    void Start()
    {
        dino = GetComponentInParent<Dino>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "ground")
        {
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "ground")
            {
        }
    }
}
