/*
 * SetStart turns BaseMechanick, the start objects and the current difficulty's spawn object on or
 * off; SetComplet does the same for the completion objects and this component.
 */
using UnityEngine;

public class StartGame : MonoBehaviour {

    public BaseMechanick baseMechanick;

    public GameObject[] start;
    public GameObject[] diffSpawn;
    public GameObject[] complete;

	void Start () {
		
	}

    public void SetStart(bool a)
    {

        baseMechanick.enabled = a;

        for(int i = 0; i < start.Length; i++)
        {
            start[i].SetActive(a);
            // StaticBase.difficulty indexes diffSpawn; it is set on every pass and never if start
            // is empty.
            diffSpawn[StaticBase.difficulty].SetActive(a);
        }
    }
	
    public void SetComplet(bool a)
    {
        for(int i = 0; i < complete.Length; i++)
        {
            complete[i].SetActive(a);
        }

        this.enabled = a;
    }
}
