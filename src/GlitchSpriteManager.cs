/*
 * Swaps a UI Image between random glitch frames: each Switch has a Glitch pick a new frame index,
 * and the manager shows that frame unless canSwitch is false.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Glitch {
    public Sprite[] frames;
    int idx;

    public Sprite Switch() {
        if (frames.Length > 0) {
            // Weighted pick: below 0.1 gives frame 1, below 0.3 frame 0, otherwise frame 2; for
            // example, 0.25 picks frame 0.
            float rand = Random.Range (0.0f, 1.0f);
            if (rand < 0.1f) {
                idx = 1;
            } else if (rand < 0.3f) {
                idx = 0;
            } else {
                idx = 2;
            }

            return frames[idx];
        }
        return null;
    }

    public Sprite Current() {
        return frames[idx];
    }
}
public class GlitchSpriteManager : MonoBehaviour {
    Image image;
    [SerializeField]
    public Glitch[] glitches;
    private Glitch glitch;

    public bool canSwitch = true;
    int idx;

    void Awake() {
        image = GetComponent<Image>();
        SetGlitch(0);
    }

    public void Start() {
        Switch();
    }

    public void SetGlitch(int i) {
        glitch = glitches[i];
        image.sprite = glitch.Switch();
    }

    public void Switch() {
        if (!canSwitch)
            return;
        
        image.sprite = glitch.Switch();
    }
}
