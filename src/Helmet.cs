/*
 * Controls a bought helmet item. It follows the mouse while the button stays held after purchase,
 * then drops under physics when released. If it touches a collider tagged "Dino" or "DinoHelmet",
 * it turns on the Dino's helmet sprite and destroys itself. If it falls for over 2 seconds without
 * that, it snaps to the shop frame and waits to be dragged again.
 */
using UnityEngine;

public class Helmet : MonoBehaviour
{
    Rigidbody2D rb;

    float time;
    bool starting;
    public GameObject head;
    public GameObject frame;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        head = GameObject.Find("/Dino/DinoSprite/Helmet");
        frame = GameObject.Find("/ItemsCanvas/FrameHelmet");
        if(head == null || frame == null)
        {
            Debug.LogError("Czegoś nie znalazlo :/ => " + head + " " + frame );
        }
        starting = true;
        
    }

    // Update is called once per frame
    void Update()
    {
        // starting stays true from spawn until the first release, so the item tracks the cursor
        // without OnMouseDrag, which needs the press to begin on this collider.
        if (starting == true)
        {
            // The z term puts the point at this object's depth from the camera, so
            // ScreenToWorldPoint returns a point in its plane.
            Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z + this.transform.position.z);
            Vector3 objPos = Camera.main.ScreenToWorldPoint(mousePos);

            this.transform.position = objPos;
            rb.isKinematic = true;
        }
        if(rb.isKinematic == false)
        {
            time += Time.deltaTime;
            if(time > 2f)
            {
                time = 0;
                this.transform.position = frame.transform.position;
                rb.isKinematic = true;
            }
        }
        // OnMouseUp only comes to an object that was pressed, so the first release after spawning
        // is found here by polling.
        if(!Input.GetMouseButton(0) && starting == true)
        {
           OnMouseUp();
        }
    }

    private void OnMouseDrag()
    {
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z + this.transform.position.z);
        Vector3 objPos = Camera.main.ScreenToWorldPoint(mousePos);

        this.transform.position = objPos;
        rb.isKinematic = true;
    }
    private void OnMouseUp()
    {
        rb.isKinematic = false;
        if (starting == true)
        {
            rb.isKinematic = false;
            starting = false;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Dino" || collision.tag == "DinoHelmet")
        {
            head.GetComponent<SpriteRenderer>().enabled = true;
            Destroy(this.gameObject);
        }
        
    }
    
}
