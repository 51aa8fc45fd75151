/*
 * Raises the object by AscendingSpeed each frame while facing Target, as long as a counter growing
 * by 0.1 per frame stays below FiringHeight. At the defaults that is about 50 frames and roughly
 * 15 units of rise. Enabling the object resets the counter.
 */
using UnityEngine;

public class MagicalAttackMovement : MonoBehaviour
{
    public Transform Target;
    private float currentHeight=0;
    public float AscendingSpeed = 0.3f;
    public float FiringHeight = 5;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (currentHeight < FiringHeight)
        {
            transform.position += new Vector3(0, AscendingSpeed, 0);
            transform.LookAt(Target);
            currentHeight += 0.1f;
        }

    }
    void OnEnable()
    {
        currentHeight = 0;
    }
}
