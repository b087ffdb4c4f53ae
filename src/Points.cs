/*
 * On creation, gives the point a random impulse. The integer Range excludes the top, so x runs
 * from -15 to 14 and y from 10 to 14.
 */
using UnityEngine;

public class Points : MonoBehaviour
{
    [SerializeField]
    Rigidbody2D rb2D;
    Vector2 force = new Vector2(2,5);

    void Awake()
    {
        rb2D = GetComponent<Rigidbody2D>();
        RandomForceValue();
        rb2D.AddForce(force, ForceMode2D.Impulse);
    }
    void RandomForceValue()
    {
        force.x = Random.Range(-15, 15);
        force.y = Random.Range(10, 15);
    }

}
