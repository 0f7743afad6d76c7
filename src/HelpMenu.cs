/*
 * Each frame casts a ray from the mouse through the main camera. When it hits an object with one
 * of the listed bonus names, it writes that bonus's description into textHelp. The text only
 * changes on a match, so the last description stays while the pointer is over nothing or over an
 * unknown object. Each name matches at most one check, so the order of the checks does not matter.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpMenu : MonoBehaviour {

    public Text textHelp;

	void Start () {
		
	}
	
	void Update () {
        RaycastHit hit;

        // Only objects with colliders can be hit; the ray has unlimited length and uses the
        // default layers.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            // Names must match exactly, including case; BaseName and RenameClone set object names
            // at runtime from nameObject.
            if (hit.transform.gameObject.name == "bonus_1")
            {
                textHelp.text = "+100 Score";
            }

            if (hit.transform.gameObject.name == "bonus_1A")
            {
                textHelp.text = "+225 Score";
            }

            if (hit.transform.gameObject.name == "bonus_1B")
            {
                textHelp.text = "+320 Score";
            }

            if (hit.transform.gameObject.name == "bonus_2")
            {
                textHelp.text = "Wait Time Increased";
            }

            if (hit.transform.gameObject.name == "bonus_2A")
            {
                textHelp.text = "Wait Time Increased";
            }

            if (hit.transform.gameObject.name == "bonus_3")
            {
                textHelp.text = "Number of moves +5";
            }

            if (hit.transform.gameObject.name == "bonus_3A")
            {
                textHelp.text = "Number of moves +10";
            }

            if (hit.transform.gameObject.name == "bonus_4")
            {
                textHelp.text = "Added 1 minute!";
            }
        
            if(hit.transform.gameObject.name == "bonus_4A")
            {
                textHelp.text = "Added 2 minute!";
            }

            if(hit.transform.gameObject.name == "bonus_4B")
            {
                textHelp.text = "Added 3 minute!";
            }

            if(hit.transform.gameObject.name == "bonus_5")
            {
                textHelp.text = "All stones are open";
            }

            if(hit.transform.gameObject.name == "bonus_6")
            {
                textHelp.text = "Maximum number of moves +3";
            }

            if(hit.transform.gameObject.name == "bonus_7")
            {
                textHelp.text = "New Quest!";
            }

            if (hit.transform.gameObject.name == "bonus_7A")
            {
                textHelp.text = "New Quest!";
            }

            if (hit.transform.gameObject.name == "bonus_7B")
            {
                textHelp.text = "New Quest!";
            }

            if (hit.transform.gameObject.name == "bonus_8")
            {
                textHelp.text = "Score +X5!";
            }

            if (hit.transform.gameObject.name == "bonus_8A")
            {
                textHelp.text = "Score +X10!";
            }
        }
	}
}
