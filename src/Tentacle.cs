/*
 * Orbits the object around its parent at a fixed radius, spinning faster with game speed.
 */
using UnityEngine;

public class Tentacle : MonoBehaviour
{
  [SerializeField] private float RotateSpeed;
  [SerializeField] private float Radius;
  [Range(0f,360f)] [SerializeField] private float angle;

  private void Update()
  {
    // The fourth root dampens the scaling: a speed of 16 doubles the rotation rate.
    angle += RotateSpeed * Time.deltaTime * Mathf.Pow(GameManager.instance.SpeedController.Speed, 0.25f);
    Vector3 v = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad)) * Radius;
    transform.position = transform.parent.position + v;
  }
}
