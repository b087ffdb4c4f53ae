/*
 * Makes a shop icon buyable by pressing it. Its price text turns green while the Dino has enough
 * points, and a press with enough points deducts the cost and hides the icon. The icon named
 * "NapoIcon" loads the Ending scene, and any other spawns its item prefab under the pointer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;

public class ItemsCanvas : MonoBehaviour, IPointerDownHandler
{
    public GameObject item;
    public Dino dino;
    [SerializeField]
    int cost;
    [SerializeField]
    TextMeshProUGUI text;
    Image image;
    
    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
        text.text = cost.ToString("F0");
    }

    // Update is called once per frame
    void Update()
    {
        if(dino.points >= cost)
        {
            text.color = new Color(0, 1, 0);
        }
        else
        {
            text.color = new Color(1, 1, 1);
        }
    }

    public void OnPointerDown(PointerEventData eventData) 
    {
        if (dino.points >= cost)
        {
            dino.DeletePoints(cost);
            image.enabled = false;
            if(name == "NapoIcon") //ending
            { 
                SceneManager.LoadScene("Ending");
            }
            else // jesli miecz lub helm
            {
            // Uses this icon's z, not the spawned item's, to set the depth for the screen-to-world
            // conversion.
            Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z + this.transform.position.z);
            Vector3 objPos = Camera.main.ScreenToWorldPoint(mousePos);

            Instantiate(item, objPos, Quaternion.identity);
            }

            
        }
    


    }

 
}
