/*
 * Refills a named container object with randomly placed pickups, one per frame, whenever it runs
 * empty, and advances the round. Start and each refill build shuffled index orders over the child
 * spawn points and the item prefabs; count walks both orders together. Game state (newgame,
 * gameover, scores, area, steps) lives in the BaseMechanick on the main camera, which this script
 * reads and updates.
 */
using System.Linq;
using UnityEngine;

public class BaseSpawn : MonoBehaviour 
{
    public string nameObject;
    public GameObject gameObjects;

    public GameObject bonusActive;
    
    public int count;
    public Transform[] spawn;
    public GameObject[] item;
    
    /// <summary>
    /// Shuffled index orders pairing the spawn point and the item prefab used for each pickup.
    /// </summary>
    public int[] srnd;
    public int[] irnd;
    
    float rrnd;

    BaseMechanick baseMechanick;
	void Start()
    {
        gameObjects = GameObject.Find(nameObject);
        
        // GetComponentsInChildren also returns this object's own transform, so its position counts
        // as a spawn point too.
        spawn = GetComponentsInChildren<Transform>();
        srnd = new int[spawn.Length];
        irnd= new int[item.Length];

        System.Random random = new System.Random();
        // Sorting on random keys gives a permutation, for example length 3 may become [2,0,1], so
        // each spawn point and item is used at most once per round.
        srnd = Enumerable.Range(0, srnd.Length).OrderBy(n => random.Next()).ToArray();
        irnd = Enumerable.Range(0, irnd.Length).OrderBy(n => random.Next()).ToArray();
        
        baseMechanick = GameObject.Find(Camera.main.name).GetComponent<BaseMechanick>();
    }

    void Update()
    {
        // Clearing newgame when the container is empty lets the refill below run in this same
        // frame.
        if(gameObjects.transform.childCount == 0 && baseMechanick.newgame == true)
        {
            baseMechanick.newgame = false;
        }
        
        if(baseMechanick.basescore >= baseMechanick.levelscore)
        {
            bonusActive.SetActive(true);
        }
        
        if(baseMechanick.gameover == false)
        {
            if(baseMechanick.newgame == false)
            {
                if(gameObjects.transform.childCount == 0)
                {
                    Camera.main.transform.rotation = Quaternion.Euler (new Vector3 (-90, 0, 0));
                    spawn = GetComponentsInChildren<Transform>();
                    srnd = new int[spawn.Length];
                    irnd = new int[item.Length];
                    
                    System.Random random = new System.Random();
                    srnd = Enumerable.Range(0, srnd.Length).OrderBy(n => random.Next()).ToArray();
                    irnd = Enumerable.Range(0, irnd.Length).OrderBy(n => random.Next()).ToArray();

                    GameObject go = GameObject.Find(nameObject);
                    go.transform.position = new Vector3(0,0,0);

                    // Each refill starts a new area and restores the full step allowance.
                    baseMechanick.area++;
                    baseMechanick.onsteps = baseMechanick.maxsteps;
                    
                    count = 0;
                }
                
                // Stopping at the shorter of the two lengths keeps count a valid index into both
                // shuffled arrays.
                if(count != spawn.Length && count != irnd.Length)
                {
                    rrnd = Random.Range(-30, 30);
                    Quaternion _FXRot = Quaternion.Euler(new Vector3(1 * Time.deltaTime * 3, rrnd, rrnd));
                    // Only one pickup is created per frame, until count reaches the number of
                    // spawn points or of items.
                    GameObject pickup = Instantiate(item[irnd[count]], spawn[srnd[count]].transform.position, _FXRot);
                    pickup.transform.parent = GameObject.Find(nameObject).transform;
                    count++;
                }
            }
        }
    }
}
