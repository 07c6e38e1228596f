/*
 * Writes the assigned Rigidbody2D's speed to a sibling Text each physics step with two decimals,
 * so 3.14159 shows as "Vel: 3.14".
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.Movement
{
    [RequireComponent(typeof(Text))]
    public class DisplaySpeed : MonoBehaviour
    {
        Text txt;

        public Rigidbody2D body;
        void Start()
        {
         txt = GetComponent<Text>();   
        }

        void FixedUpdate()
        {
            txt.text = string.Format("Vel: {0:f2}", body.velocity.magnitude);
        }
    }
}
