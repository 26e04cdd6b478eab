/*
 * Builds a word from letters that Control_Letter sends through SendMessage, shows it on a UI Text
 * and answers some words. When the buffer equals a listed word, a reply string replaces it and a
 * sound plays. Two words schedule an application quit. One word starts a lightning effect and then
 * loads the final realm through DuckSeasonManager. InputReset empties the buffer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Control_Ouiji : MonoBehaviour {

    public string textInput = string.Empty;
    public Text displayText;
    public GameObject lightning;
    public string level_finalRealm;
    public AudioClip noise;
    public AudioSource responseSound;

    // Use this for initialization
    void Start () {
        textInput = string.Empty;
        displayText.text = textInput;
    }
	
	/// <summary>
	/// Letters reach this method by name through SendMessage, so renaming it breaks them. A letter
	/// is appended only while the buffer is under 12 characters. "baddadbadkid" is exactly 12, so
	/// it still fits, and any letters after it are dropped until a reset.
	/// </summary>
	void InputText (string text) {
        print(text + "____OIJA INPUT");
        if (textInput.Length < 12)
        {
            textInput = textInput + text;
        }
        
        // The checks run in order against the current buffer. A reply replaces the buffer, so
        // later letters are appended to the reply: "hi" becomes "hello", and a following "a" gives
        // "helloa". The success word is not replaced and stays on the display.
        if(textInput == "baddadbadkid")
        {
            runSuccess();
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "hide")
        {
            textInput = "No";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "acid")
        {
            textInput = "heh";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "hi")
        {
            textInput = "hello";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "age")
        {
            textInput = "unknown";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "back")
        {
            textInput = "Nope";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "bail")
        {
            textInput = "okay, bye!";
            // Invoke calls QuitInAbit by name after 3 seconds, and the reply is written to the
            // display below before then.
            Invoke("QuitInAbit", 3f);
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "bighead")
        {
            textInput = "Hey now..";
            responseSound.PlayOneShot(noise);

        }
        if (textInput == "black")
        {
            textInput = "valley";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "blade")
        {
            textInput = "missing?";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "call")
        {
            textInput = "cat clock";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "bleed")
        {
            textInput = "why?";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "cage")
        {
            textInput = "You already are";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "cage")
        {
            textInput = "You already are";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "cake")
        {
            textInput = "soon enough";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "chill")
        {
            textInput = "I'm fine";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "child")
        {
            textInput = "immortal";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "dead")
        {
            textInput = "You're fine";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "dice")
        {
            // Random.Range with integer bounds excludes the upper bound, so "dice" shows 0 to 5
            // and "die" shows 0 to 19.
            textInput = Random.Range(0,6).ToString();
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "die")
        {
            textInput = Random.Range(0, 20).ToString();
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "each")
        {
            textInput = "each what?";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "egg")
        {
            textInput = "hmm no";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "face")
        {
            textInput = "skull";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "fail")
        {
            textInput = "fool";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "fake")
        {
            textInput = "world";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "hack")
        {
            textInput = "the planet";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "head")
        {
            textInput = "less";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "kick")
        {
            textInput = "okay, bye!";
            Invoke("QuitInAbit", 3f);
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "kill")
        {
            textInput = "NO, live";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "lick")
        {
            textInput = ">^_^<";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "lie")
        {
            textInput = "It will be okay";
            responseSound.PlayOneShot(noise);
        }
        if (textInput == "life")
        {
            textInput = "It will be okay";
            responseSound.PlayOneShot(noise);
        }
        // The display is refreshed once, after all checks, so it shows either the raw buffer or
        // the reply.
        displayText.text = textInput;

    }
    
    void InputReset()
    {
        textInput = string.Empty;
        displayText.text = textInput;
    }
    /// <summary>
    /// Shows the lightning object at once and loads the final realm 3 seconds later through
    /// SecretArea, which Invoke calls by name.
    /// </summary>
    void runSuccess()
    {
        lightning.SetActive(true);
        Invoke("SecretArea", 3f);
    }
    void QuitInAbit()
    {
        Application.Quit();
    }
    void SecretArea()
    {
        DuckSeasonManager.instance.LoadFinalRealm();
    }
}
