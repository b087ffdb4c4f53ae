/*
 * Drives the player dinosaur. Each frame it moves the rigidbody sideways from the horizontal input
 * axis, mirrors the sprite and the helmet pose to face that way, and writes the point total to the
 * UI text. Meteors call GameOverFun on contact: a worn helmet absorbs one hit, and without one the
 * game freezes and the game-over canvas appears. Collectible points and shop purchases change the
 * total through PointsCollected and DeletePoints.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Dino : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField]
    private float speed =10;
    Rigidbody2D rb2D;
    SpriteRenderer objSprite;

    [SerializeField]
    Canvas GameOver;

    [Header("Money")]
    public int points;
    [SerializeField]
    TextMeshProUGUI textForPoints;
    
    [Header("Items")]
    public SpriteRenderer helmet;
    public Image frameHelmet;


    // Start is called before the first frame update
    void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();
        if (rb2D == null)
        {
            Debug.LogError("Błąd rb2d null :( :");
        }
            objSprite = transform.GetComponentInChildren<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Sets the position directly rather than applying velocity. For example, an axis value of
        // 1 with speed 10 and a 0.02 s frame moves the Dino 0.2 units right.
        rb2D.position = new Vector2(rb2D.position.x + Input.GetAxis("Horizontal") * Time.deltaTime * speed, rb2D.position.y);

        // Zero input falls to the else branch, so an idle Dino faces the same way as one given
        // positive input.
        if (Input.GetAxis("Horizontal") < 0)
        {
            objSprite.flipX = false;
            helmet.transform.localPosition = new Vector3(-0.15f,1.02f,0);
            helmet.transform.localRotation = Quaternion.Euler(0,0,-42.84f);
           
        }
        else
        {
            objSprite.flipX = true;
            helmet.transform.localPosition = new Vector3(0.15f, 1.02f, 0);
            helmet.transform.localRotation = Quaternion.Euler(0,0,42.84f);
        }
        textForPoints.text = points.ToString("F0");
    }

    public void GameOverFun()
    {
        if (helmet.enabled == true)
        {
            helmet.enabled = false;
            frameHelmet.enabled = true;
        }
        else
        {
        Time.timeScale = 0;
        SoundManager.Instance.musicSource.enabled = false;
        SoundManager.Instance.sfxSource.enabled = false;
        GameOver.enabled = true;
        }
    }
    public void PointsCollected()
    {
        points += 1;
    }
    public void DeletePoints(int amount)
    {
        points -= amount;
    }
}
