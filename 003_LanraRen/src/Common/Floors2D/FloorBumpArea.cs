/*
 * Floor tag whose static bump transforms move by bump along z when activated and move back when
 * deactivated.
 */
using UnityEngine;

namespace LanraRen.Common.Floors2D
{
    public class FloorBumpArea : FloorTag
    {
        public float bump = 0.25f;
        
        public Transform[] staticBumps;
        
        private bool active;
        
        public void SetBumpActive(bool active)
        {
            this.active = active;

            // Calls are not checked against active, so true and false must alternate: with bump
            // 0.25, z 0 goes to 0.25 and back.
            var bumpDir = active ? bump : -bump;
            
            foreach (var g in staticBumps)
                g.transform.position += bumpDir * Vector3.forward;
        }
    }
}
