/*
 * Renames its object, then counts timeDestroy down once a second, pausing while callmenu is set.
 * At zero it spawns effect and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RenameClone : MonoBehaviour {

    public string nameObject;

    public GameObject effect;

    public int timeDestroy = 5;

	void Start () {

        gameObject.name = nameObject;

        StartCoroutine(SetDestroy());
    }

    IEnumerator SetDestroy()
    {
        yield return new WaitForSeconds(1f);
        if (timeDestroy == 0)
        {
            Instantiate(effect, gameObject.transform.position, gameObject.transform.rotation);
            StopCoroutine(SetDestroy());
            Destroy(gameObject);
        }
        else
        {
            if(!BaseMenuUI.callmenu)
            timeDestroy--;
            // Each tick starts a fresh coroutine; with timeDestroy 5 and no pause, five decrements
            // then the zero check give destruction about 6 s after Start.
            StartCoroutine(SetDestroy());
        }
    }
}
