/*
 * Moves a bought sword toward the mouse through a TargetJoint2D, so it follows with physics lag
 * instead of snapping. It destroys itself after maxTime seconds and shows the shop icon again. It
 * plays a swing sound when its speed rises past 5, and any meteor it touches drops its points and
 * is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sword : MonoBehaviour
{
    public TargetJoint2D target;
    public Image icon;
    MeteorScript meteorScript;
    [SerializeField]
    float maxTime;
    [SerializeField]
    float time;

    Rigidbody2D rb2D;

    bool swordSoundFlag;

    // Start is called before the first frame update
    void Start()
    {
        target = GetComponent<TargetJoint2D>();
        icon = GameObject.Find("/ItemsCanvas/FrameSword/SwordIcon").GetComponent<Image>();
        rb2D = GetComponent<Rigidbody2D>();
        if (icon == null)
        {
            Debug.LogError("Czegoś nie znalazlo :/");
        }
        time = 0;
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z + this.transform.position.z);
        Vector3 objPos = Camera.main.ScreenToWorldPoint(mousePos);

        
        target.target = new Vector3(objPos.x, objPos.y);

        time += Time.deltaTime;

        if (time > maxTime)
        {
            // Destroy takes effect after this frame, so the icon line and the rest of Update still
            // run.
            Destroy(this.gameObject);
            icon.enabled = true;
        }
        Debug.Log("Lot: " + rb2D.velocity.magnitude);
        // The flag plays the sound once per swing. It rearms only after speed falls below 5, so
        // staying fast does not replay it every frame.
        if (rb2D.velocity.magnitude >= 5f && swordSoundFlag == false)
        {
            SoundManager.Instance.PlaySFX("Sword");
            swordSoundFlag = true;
        }
        else if(rb2D.velocity.magnitude < 5f)
        {
            swordSoundFlag = false;
        }
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Meteor")
        {
            SoundManager.Instance.PlaySFX("Tap");
            meteorScript = collision.gameObject.GetComponent<MeteorScript>();
            if(meteorScript == null)
            {
                Debug.LogError("Nie przejeto dostepu do skryptu");
            }
            else
            {
            meteorScript.SpawnPoints();
            meteorScript.DestroyMeteor();
            }
        }
    }
}
