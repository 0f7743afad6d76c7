/*
 * Static fields keep the difficulty across scene reloads: 0 Normal, 1 Hard, with diffswith
 * mirroring it.
 */
using UnityEngine;

public class StaticBase : MonoBehaviour {

    public static int difficulty = 0;

    public static bool diffswith = false;

	void Start () {
		
	}
	
	void Update () {
		
	}
}
