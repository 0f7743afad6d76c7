/*
 * A UI toggle button whose Start picks one of three click behaviours from setButton: muting the
 * main camera's AudioSource, hiding the mapcontrol object, or cycling the main camera's
 * Antialiasing and BloomOptimized effects. Each handler swaps the button's sprite to show the new
 * state, and swith or imageEffect carries that state from one click to the next.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class BaseButton : MonoBehaviour {

    public Image image;
    public Sprite[] sprites;
    public Button button;
    public GameObject mapcontrol;
    public bool swith;
    public int setButton;
    public int imageEffect;

    void Start () {

        // Both references are fetched from this GameObject and replace anything set in the
        // Inspector, so the Button and Image are expected on the same object as this script.
        button = GetComponent<Button>();
        image = GetComponent<Image>();

        // Values of setButton other than 0, 1 or 2 register no listener, so the button then does
        // nothing.
        if(setButton == 0)
            button.onClick.AddListener(SetOnClick);

        if (setButton == 1)
            button.onClick.AddListener(SetOnEffect);

        if (setButton == 2)
            button.onClick.AddListener(SetOnImageEffect);
    }

    private void SetOnClick()
    {
        // Sprite index 1 marks the muted state and index 0 the audible one; the camera is looked
        // up by name on every click.
        if (!swith)
        {
            AudioSource source = GameObject.Find(Camera.main.name).GetComponent<AudioSource>();
            image.sprite = sprites[1];
            source.volume = 0;
            swith = true;
        }
        else {
            AudioSource source = GameObject.Find(Camera.main.name).GetComponent<AudioSource>();
            image.sprite = sprites[0];
            source.volume = 1;
            swith = false;
        }
    }

    private void SetOnEffect()
    {
        if (!swith)
        {
            mapcontrol.SetActive(false);
            image.sprite = sprites[1];
           
            swith = true;
        }
        else {
            mapcontrol.SetActive(true);
            image.sprite = sprites[0];
            swith = false;
        }

    }

    private void SetOnImageEffect()
    {
        Antialiasing antialiasing = GameObject.Find(Camera.main.name).GetComponent<Antialiasing>();
        BloomOptimized bloomOptimized = GameObject.Find(Camera.main.name).GetComponent<BloomOptimized>();

        // Four-state cycle: 0 turns both effects off with sprite 1, 1 enables antialiasing only
        // with sprite 2, 2 enables bloom only with sprite 3, and 3 enables both with sprite 0, so
        // sprites needs at least four entries.
        if (imageEffect == 0)
        {
            image.sprite = sprites[1];
            antialiasing.enabled = false;
            bloomOptimized.enabled = false;
            imageEffect = 1;
        }
        else if(imageEffect == 1)
        {
            image.sprite = sprites[2];
            antialiasing.enabled = true;
            bloomOptimized.enabled = false;
            imageEffect = 2;
        }
        else if (imageEffect == 2)
        {
            image.sprite = sprites[3];
            antialiasing.enabled = false;
            bloomOptimized.enabled = true;
            imageEffect = 3;
        }
        else if (imageEffect == 3)
        {
            image.sprite = sprites[0];
            antialiasing.enabled = true;
            bloomOptimized.enabled = true;
            imageEffect = 0;
        }
    }
}
