/*
 * Renames its object on start and destroys it on any frame where the camera-named BaseMechanick
 * reports gameover or newgame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BaseName : MonoBehaviour {

    public string nameObject;

    BaseMechanick baseMechanick;

	void Start () {
        
        gameObject.name = nameObject;

        baseMechanick = GameObject.Find(Camera.main.name).GetComponent<BaseMechanick>();
    }
	
	void Update () {
        
        if(baseMechanick.gameover || baseMechanick.newgame)
        {
            Destroy(gameObject);
        }
	}

}
