/*
 * Spins its object about z at one turn per timePeriod seconds and resets the angle to 0 when
 * disabled.
 */
using UnityEngine;
[System.Serializable]
public class Spinner : MonoBehaviour
{
    public float timePeriod= 1;
    public virtual void Start()
    {
    }
    public virtual void FixedUpdate()
    {
        // Each physics step subtracts 360 times the step divided by the period; for example, a
        // 0.02 s step at period 1 turns 7.2 degrees.
        float changeInZ = transform.eulerAngles.z - ((Time.fixedDeltaTime * 360) / timePeriod);
        Vector3 vec = transform.eulerAngles;
        vec.z = changeInZ;
        transform.eulerAngles = vec;
    }
    public virtual void OnDisable()
    {
        const float zAngle =  0f;
        Vector3 vec = transform.eulerAngles;
        vec.z = zAngle;
        transform.eulerAngles = vec;
    }
}
