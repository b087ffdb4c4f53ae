/*
 * Runs one falling meteor from spawn to removal. On start it finds the scene objects it needs by
 * name, raises its vertical speed range by the manager's current YSpeedMultiplier, and picks a
 * side, a spawn x and random speeds. It then moves diagonally down each frame. It is destroyed
 * below y -10, after three clicks (which drop points), or when it hits the Dino while a helmet is
 * worn.
 */
using TMPro;
using UnityEngine;
using static System.Random;


public class MeteorScript : MonoBehaviour
{
    
    public GameObject gameManager;
    public GameObject point; // punkt
    public GameObject PointsCollector; // nowy object do zebrania
    Animator animator;
    Animation animation;
    public GameManagerScript gameManagerScript;


    [Header("Spawn")]
    [SerializeField]
    private float xSpawn;
    [SerializeField]
    float ySpawn = 8.87f;
    [SerializeField]
    float[] xRight = new float[] { -10.73f, 5.05f };
    [SerializeField]
    float[] xLeft = new float[] { -2.4f, 12.85f };
    [SerializeField]
    private Vector3 coordinateSpawn;
    [SerializeField]
    Dino dino;
    public bool direction;




    [Header("Movement")]
    public float speedX = 0.1f;
    public float speedY = .1f;
    [SerializeField]
    float xSpeedMin = 1;
    [SerializeField]
    float xSpeedMax = 3;

    [SerializeField]
    float ySpeedMin = 1;
    [SerializeField]
    float ySpeedMax = 2;

    int horizontalDirection;

    [Header("Health")]
    int maxHealth = 3;

    int timesClicked;



     void Start()
    {
        animator = GetComponent<Animator>();
        if (animator == null)
        {
            Debug.Log("Nullem jest: " + animator);
        }
        animation = GetComponent<Animation>();
        if(animation == null)
        {
            Debug.Log("Nullem jest: " +animation);
        }



        gameManager = GameObject.Find("GameManager");
        if(gameManager == null)
        {
            Debug.Log("Nullem jest: " + gameManager);
        }
        gameManagerScript = gameManager.GetComponent<GameManagerScript>();
        if(gameManagerScript == null)
        {
            Debug.Log("Nullem jest: " + gameManagerScript);
        }
        dino = GameObject.Find("Dino").GetComponent<Dino>();
        if(dino == null)
        {
            Debug.Log("Nullem jest: " + dino);
        }


        PointsCollector = GameObject.Find("PointsUncollected");
        if (PointsCollector == null)
        {
            Debug.Log("Nullem jest: " + PointsCollector);
        }

        // Adding to per-instance fields means each meteor takes the difficulty at its own spawn
        // time, so later increases affect only new meteors.
        ySpeedMin += gameManagerScript.YSpeedMultiplier;
        ySpeedMax += gameManagerScript.YSpeedMultiplier;

        // The right-moving branch also turns the meteor 180 degrees about y to mirror its sprite.
        if (randomBoolean())//prawa
        {
            horizontalDirection = 1;
            transform.rotation = Quaternion.Euler(0, 180, 0);
            randomSpawn(xRight);
        }
        else//lewa
        {
            horizontalDirection = -1;
            randomSpawn(xLeft);
        }
        transform.position = coordinateSpawn;
    }

    
    void Update()
    {
        // horizontalDirection is 1 (right) or -1 (left). Vertical motion is always downward.
        transform.position = new Vector2(transform.position.x + speedX * Time.deltaTime * horizontalDirection, transform.position.y - speedY * Time.deltaTime);
        if(transform.position.y < -10)
        {
            DestroyMeteor();
        }


    }
    bool randomBoolean()
    {
        if (UnityEngine.Random.value >= 0.5)
        {
            return true;
        }
        return false;
    }
    void randomSpawn( float[] spawnCord)
    {
        // The float overload of Range includes both ends, so xRight yields any x from -10.73 to
        // 5.05.
        xSpawn = UnityEngine.Random.Range(spawnCord[0], spawnCord[1]);
        coordinateSpawn = new Vector3(xSpawn, ySpawn, 0);
        

        speedX = UnityEngine.Random.Range(xSpeedMin, xSpeedMax);
        speedY = UnityEngine.Random.Range(ySpeedMin, ySpeedMax);
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Dino")
        {
            // With a helmet, GameOverFun removes the helmet and this meteor is destroyed so it
            // cannot hit again. Without one, GameOverFun freezes the game and the meteor stays.
            if(dino.helmet.enabled == true)
            {
                dino.GameOverFun();
                DestroyMeteor();
            }
            else
            {
            dino.GameOverFun();
            }
        }
    }
    private void OnMouseDown()//funkcja Clicka
    {
        // maxHealth is 3, so the third click destroys the meteor and drops points.
        timesClicked++;
        animator.Play("clicked");
        
        SoundManager.Instance.PlaySFX("Tap");
        if (timesClicked >= maxHealth)
        {
            DestroyMeteor();
            SpawnPoints();
        }

    }

    private void OnMouseUpAsButton()
    {
        animator.Play("fly");
        
    }
    public void SpawnPoints()//funkcja spawnu punktów
    {
        // The integer Range excludes its upper bound, so each check compares i with 2, 3 or 4,
        // drawn again on every pass. At least 2 points always spawn.
        for (int i = 0; i < UnityEngine.Random.Range(2, 5); i++)
        {
            // Points are parented under the PointsUncollected object and start at the meteor's
            // position.
            Instantiate(point, transform.position, transform.rotation, PointsCollector.transform);
        }
            
    }
    public void DestroyMeteor() //niszczenie meteorytu
    {
        Destroy(gameObject);
    }
}
