/*
 * Spins or moves its object each frame according to the flags, and several flags may be on
 * together. Rotations scale by speed in degrees per second. Every position flag assigns from
 * startPos, so a later flag overwrites an earlier one in the same frame.
 */
using UnityEngine;

public class MainPlatforms : MonoBehaviour {

    public float speed;

    public float RAD = 0.5f;
    public float FRQ = 3;

    public bool YY, XX, ZZ, XYZ, AXZ, AXY, LRM,UPM;
    Vector3 startPos, rightPos, upPos;
    float angle = 0;

    // Use this for initialization
    void Start()
    {
        startPos = transform.position;
        // Axes are captured once, so LRM and UPM keep to the starting orientation even while
        // rotation flags turn the object.
        rightPos = transform.right;
        upPos = transform.up;
    }

    void Update()
    {

        if (XX == true)
        {
            transform.Rotate(Vector3.right * Time.deltaTime * speed);
        }

        if(YY == true)
        {
            transform.Rotate(Vector3.up * Time.deltaTime * speed);
        }

        if(ZZ == true)
        {
            transform.Rotate(Vector3.back * Time.deltaTime * speed);
        }

        if(XYZ == true)
        {
            transform.Rotate(Vector3.one * Time.deltaTime * speed);
        }

        if(AXZ == true)
        {
            angle += Time.deltaTime;
            var x = Mathf.Sin(angle * 1) * RAD;
            var y = Mathf.Cos(angle * 1) * RAD;
            transform.position = startPos + new Vector3(0, y, x);
        }

        if(AXY == true)
        {
            // The angle grows by a random factor of 0.5 to 2.6 each frame, so the circular speed
            // is uneven; AXZ shares the same angle.
            angle += Time.deltaTime * Random.Range(0.5f, 2.6f);
            var x = Mathf.Sin(angle * 1) * RAD;
            var y = Mathf.Cos(angle * 1) * RAD;
            transform.position = startPos + new Vector3(x, y, 0);
        }

        if (LRM == true)
        {
            // With FRQ 3, one full swing takes 2π/3 ≈ 2.09 s and reaches RAD on either side of the
            // start.
            transform.position = startPos + (rightPos * Mathf.Sin(Time.time * FRQ) * RAD);
        }

        if(UPM == true)
        {
            transform.position = startPos + (upPos * Mathf.Sin(Time.time * FRQ) * RAD);
        }

    }
}
