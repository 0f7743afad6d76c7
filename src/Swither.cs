/*
 * When this object's renderer is on, a countdown of sec ticks once a second. At zero it spawns
 * parthide, plays sound 10, hides this renderer and shows the child "stone" renderer. While
 * openAll is set, each frame forces this renderer on, hides the stone and restores sec from dsec.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Swither : MonoBehaviour {

    public MeshRenderer rend;
    public MeshRenderer chirend;
    public int sec, dsec;
    public bool start = false;

    public GameObject parthide;

    public BaseMechanick baseMechanick;

	void Start () {

        // The dsec field keeps the initial sec so OpenThis can restore it.
        dsec = sec;

        rend = GetComponent<MeshRenderer>();
        chirend = transform.Find("stone").GetComponent<MeshRenderer>();
        baseMechanick = GameObject.Find(Camera.main.name).GetComponent<BaseMechanick>();

        Instantiate(parthide, this.transform.position, this.transform.rotation);
    }

	void Update () {
        OpenThis();
        SetSwither();
    }

    void OpenThis()
    {
        if(baseMechanick.openAll)
        {
            rend.enabled = true;
            chirend.enabled = false;
            sec = dsec;
        }
    }

    void SetSwither()
    {
        // The start flag stops a second countdown from launching while one runs; it is cleared
        // when the countdown reaches zero.
        if (start == false && rend.enabled == true)
        {
            StartCoroutine(SetShowHide());
            start = true;
        }
    }

    IEnumerator SetShowHide()
    {
        yield return new WaitForSeconds(1f);
        if(sec == 0)
        {
            Instantiate(parthide, this.transform.position, this.transform.rotation);
            baseMechanick.SetSound(10);
            chirend.enabled = true;
            rend.enabled = false;
            start = false;
            StopCoroutine(SetShowHide());
        }
        else
        {
            sec--;
            StartCoroutine(SetShowHide());
        }
    }
}
