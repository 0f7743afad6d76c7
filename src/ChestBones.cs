/*
 * Spawns an effect and one random item at the object's pose, then hides the object through a
 * separate method.
 */
using UnityEngine;

public class ChestBones : MonoBehaviour {

    public GameObject effect;

    public GameObject[] itemSpawn;

	void Start () {
		
	}
	
	void Update () {
		
	}

    public void SetAnimationSpawn()
    {
        Instantiate(effect, transform.position, transform.rotation);
        // Integer Random.Range excludes its maximum, so any index from 0 to Length-1 can be
        // picked; an empty array throws.
        Instantiate(itemSpawn[Random.Range(0, itemSpawn.Length)], transform.position, transform.rotation);
    }

    public void SetAnimationDestroy()
    {
        gameObject.SetActive(false);
    }
}
