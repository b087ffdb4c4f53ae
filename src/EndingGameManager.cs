/*
 * Plays the ending sequence as a chain of coroutines that are all started together in Start. Each
 * coroutine adds its own delay to the shared timeAni before waiting, so the waits stack into a
 * timeline. The last step shows the run time saved by the gameplay scene and enables the button
 * that can quit the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EndingGameManager : MonoBehaviour
{

    public Image background1;
    public Image dino1;
    public Image dino2;
    public Image background2;

    public Animator bgani1;
    public Animator dani1;
    public Animator dani2;
    public Animator bgani2;
    public Animator score;
    /// <summary>
    /// Starts at -3 so the first Fade call raises it to 0 and plays at once. The steps then fire at
    /// 0, 3, 6, 9, 11.5, 14.5 and 17 seconds in PlayAnimation's call order.
    /// </summary>
    public float timeAni = -3;
    public Animator scoreText;
    public TextMeshProUGUI textbutton;
    public TextMeshProUGUI text;
    public Image buttonIm;
    public Button button;

    // Start is called before the first frame update
    void Start()
    {

        PlayAnimation();

    }



    private void PlayAnimation()
    {
       
        StartCoroutine(Fade("fadestart", bgani1));
        StartCoroutine(Fade("fadestart", dani1));
        StartCoroutine(Fade("fadestart", dani2));

        StartCoroutine(DisableOrEnable(dino1, false));
        StartCoroutine(FadeOutBoth());
        StartCoroutine(Fade("fadestart", bgani2));
        StartCoroutine(FadeScore());

       

    }

    IEnumerator Fade(string name,Animator animator)
    {
        // The increment runs before the first yield, so each StartCoroutine call reserves its time
        // slot in call order.
        timeAni += 3f;

        yield return new WaitForSeconds(timeAni);
        animator.Play(name);

        Debug.Log("Played, time: " + Time.time);
    }

    IEnumerator DisableOrEnable(Image im, bool state)
    {
        timeAni += 3f;
        yield return new WaitForSeconds(timeAni);
        im.enabled = state;
        Debug.Log("Played, time: " + Time.time);
    }
    IEnumerator FadeOutBoth()
    {
        timeAni += 2.5f;
        yield return new WaitForSeconds(timeAni);
        dani2.Play("fadeout");
        bgani1.Play("fadeout");
        Debug.Log("Played, time: " + Time.time);
    }
    IEnumerator FadeScore()
    {
        timeAni += 2.5f;
        // Falls back to "0" when no gameplay scene has set the static time, so the appended text
        // still has a value.
        if(GameManagerScript.scoreTime == null)
        {
            GameManagerScript.scoreTime = "0";
        }
        yield return new WaitForSeconds(timeAni);

        score.Play("fadein");
        scoreText.Play("fadeintext");

        yield return new WaitForSeconds(2f);
        textbutton.enabled = true;
        text.text = text.text + GameManagerScript.scoreTime;

        buttonIm.enabled = true;
        button.enabled = true;



    }

    public void GiveUp()
    {
        Application.Quit();
    }

}
