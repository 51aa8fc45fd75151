using UnityEngine;

public class KeyRotation : MonoBehaviour
{
    [Range(0, 360)]
    public float addingAngle;
    // Start is called before the first frame update
    void Start()
    {
        // Negative angle spins every key the same direction, each at its own rate per frame, so
        // speed depends on frame rate.
        addingAngle = Random.Range(-0.5f, -0.1f);
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation *= Quaternion.Euler(0, addingAngle, 0);
    }
}
