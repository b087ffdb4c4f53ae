/*
 * Runs the gameplay scene. It spawns meteors under the "Meteors" object, shows the elapsed time,
 * and raises difficulty every sectionOftime seconds. It also handles Escape-key pausing, an
 * optional smoothed FPS readout, a background that fades over the first minute, two scrolling
 * cloud layers, and restarting or quitting. Each frame the formatted timer is copied into the
 * static scoreTime so the ending scene can show it after this scene is unloaded.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManagerScript : MonoBehaviour
{
    [SerializeField]
    GameObject meteor;
    [SerializeField]
    GameObject Meteors;
    [SerializeField]
    TextMeshProUGUI textForTimer;
    [SerializeField]
    float spawnTime = 2f;

    [SerializeField]
    bool spawnBool;

    [SerializeField]
    GameObject pause;

    [SerializeField]
    private GameObject  clouds1;
    [SerializeField]
    private GameObject clouds2;
    [SerializeField]
    private float speedOfClouds = 2f;


    [SerializeField]
    TextMeshProUGUI fps;
    public bool toogleIsOn;

    public SpriteRenderer background;

    public float YSpeedMultiplier;
    public float timeMultiplier;
    public float sectionOftime = 10f;
    public float spawnTimeMultiplier = 0.8f;
    public float timer;

    private float deltaTime;

    public static string scoreTime;



    // Start is called before the first frame update
    void Start()
    {
        pause.SetActive(false);
        Meteors = GameObject.Find("Meteors");
        // Besides this fixed-rate call, Update also spawns on its own timer, which shrinks as
        // difficulty rises. InvokeRepeating keeps the starting interval.
        InvokeRepeating("SpawnMeteor",spawnTime,spawnTime);

    }

    // Update is called once per frame
    void Update()
    {
        if (pause.active && Input.GetKeyDown(KeyCode.Escape))
        {
            Continuse();
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            PasueGame();
        }

        DisplayTime();

        // SpawnMeteor raises this flag, so the timer restarts from zero on the frame after a spawn
        // from either source.
        if(spawnBool == true)
        {
            timer = 0;
            spawnBool = false;
        }

        if(toogleIsOn == true)
        {
            fps.enabled = true;
            // An exponential moving average with factor 0.1 smooths the frame time. For example, a
            // steady 0.016 s frame reads as 63 FPS after Ceil.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
            fps.text = Mathf.Ceil(1.0f / deltaTime).ToString() + " FPS";

        }
        else
        {
            fps.enabled = false;
            deltaTime = 0;
        }


        timer += Time.deltaTime;
        if (timer > spawnTime)
        {
            SpawnMeteor();
        }
        // The threshold is sectionOftime times timeMultiplier. With 10 and a multiplier starting
        // at 0, steps fire on the first frame and then after 10, 20 and 30 s. Each step adds 0.5
        // to new meteors' vertical speed and multiplies the spawn interval by 0.8, so 2 s becomes
        // 1.6 s and then 1.28 s.
        if (Time.timeSinceLevelLoad > sectionOftime * timeMultiplier)
        {
            YSpeedMultiplier += 0.5f;
            timeMultiplier += 1;
            spawnTime *= spawnTimeMultiplier;
        }
        // Alpha falls linearly from 1 to 0 over the first 60 seconds since load, for example 0.5
        // at 30 s.
        background.color = new Color(background.color.r,background.color.g,background.color.b, 1f-Time.timeSinceLevelLoad/60);
        MovementOfClouds(clouds1);
        MovementOfClouds(clouds2);


    }
    void SpawnMeteor()
    {
        spawnBool = true;
        Instantiate(meteor,Meteors.transform);
        
    }
    void MovementOfClouds(GameObject cloud)//ruch chmur
    {
        cloud.transform.position = new Vector3(cloud.transform.position.x + speedOfClouds * Time.deltaTime, cloud.transform.position.y, cloud.transform.position.z);
        // Wraps the cloud from x 25 back to -25 while keeping y and z, so the layer loops.
        if (cloud.transform.position.x >= 25)
            cloud.transform.position = new Vector3(-25, cloud.transform.position.y, cloud.transform.position.z);
    }
    void DisplayTime()
    {
        float minutes = Mathf.FloorToInt(Time.timeSinceLevelLoad / 60);
        float seconds = Mathf.FloorToInt(Time.timeSinceLevelLoad % 60);

        textForTimer.text = string.Format("{0:00}:{1:00}", minutes, seconds);

        // Kept static so the value survives the switch to the ending scene.
        scoreTime = textForTimer.text;
    }
    public void ResetTheGame()
    {
        // Undoes the stop made by GameOverFun before reloading, since Time.timeScale carries over
        // across scene loads.
        Time.timeScale = 1;
        SoundManager.Instance.musicSource.enabled = true;
        SoundManager.Instance.sfxSource.enabled = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void ExitTheGame()
    {
       Application.Quit();
    }
    public void PasueGame()
    {
        // Pause slows time to a tenth instead of stopping it. After a game over time stays stopped.
        if (Time.timeScale != 0)
            Time.timeScale = 0.1f;
        pause.SetActive(true);
    }
    public void Continuse()
    {
        if (Time.timeScale != 0)
            Time.timeScale = 1;

        pause.SetActive(false);
    }
    public void FPS()
    {
        if(toogleIsOn == true)
        {
            toogleIsOn = false;
        }
        else
        {
            toogleIsOn = true;
        }
    }

   
}
