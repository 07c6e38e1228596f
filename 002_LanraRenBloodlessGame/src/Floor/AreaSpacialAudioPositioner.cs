/*
 * In each LateUpdate, moves this object to the point on the parent's 2D collider nearest the main
 * camera, or onto the camera itself when the camera is inside the collider.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Floor
{
  public class AreaSpacialAudioPositioner : MonoBehaviour
  {
    private Camera cam;
    private Collider2D col;

    private void Awake()
    {
        cam = Camera.main;
        col = this.GetComponentInParent<Collider2D>();
    }

    private void LateUpdate()
    {
        transform.position = col.ClosestPoint(cam.transform.position);
    }
  }
}
