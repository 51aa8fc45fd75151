/*
 * Resets world rotation to zero every LateUpdate, overriding any rotation applied earlier in the
 * frame.
 */
using UnityEngine;

public class FixedBackCameraScript : MonoBehaviour {

	void LateUpdate () {
        transform.eulerAngles = Vector3.zero;
    }
}
