/*
 * Every frame, shows one of three map objects according to BaseMechanick.level. Levels 1–5 show
 * map 0, 6–10 map 1 and 11–15 map 2; level 7, for example, activates index 1 and hides 0 and 2. A
 * disabled BaseMechanick shows map 0, and deactivator hides all three while BaseMechanick is
 * active.
 */
using UnityEngine;

public class LevelControl : MonoBehaviour {
    public GameObject[] mapcontrol;

    public BaseMechanick mechanick;
    public bool deactivator = false;

	void Start () {
		
	}
	
	void Update () {
        mechanick = GetComponent<BaseMechanick>();
        
            if(deactivator == false && mechanick.isActiveAndEnabled == true)
            {
                // A level below 1 or above 15 matches no range and leaves the maps as they were;
                // mapcontrol needs at least three entries.
                if(mechanick.level >= 1 && mechanick.level < 6)
                {
                    mapcontrol[0].SetActive(true);
                    mapcontrol[1].SetActive(false);
                    mapcontrol[2].SetActive(false);
                }

                if (mechanick.level >= 6 && mechanick.level < 11)
                {
                    mapcontrol[0].SetActive(false);
                    mapcontrol[1].SetActive(true);
                    mapcontrol[2].SetActive(false);
                }

                if (mechanick.level >= 11 && mechanick.level < 16)
                {
                    mapcontrol[0].SetActive(false);
                    mapcontrol[1].SetActive(false);
                    mapcontrol[2].SetActive(true);
                }
            }
            else if(mechanick.isActiveAndEnabled == false)
            {
                mapcontrol[0].SetActive(true);
                mapcontrol[1].SetActive(false);
                mapcontrol[2].SetActive(false);
            }
           else if(deactivator == true)
            {
                mapcontrol[0].SetActive(false);
                mapcontrol[1].SetActive(false);
                mapcontrol[2].SetActive(false);
            }
        
	}
}
