/*
 * Spins the object by Angles degrees per second, scaled by frame time.
 */
using UnityEngine;

namespace Tellafen.ScreenShooter
{
    public class Rotator : MonoBehaviour
    {
        public Vector3 Angles;

        protected void Update()
        {
            this.transform.Rotate(this.Angles*Time.deltaTime);
        }
    }
}
