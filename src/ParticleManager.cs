using UnityEngine;

/// <summary>
/// Creates a particle effect by the name of its prefab at an object's position.
/// </summary>
public class ParticleManager : MonoBehaviour
{
    [SerializeField] private GameObject[] particleEffects;

    public void CreateParticle(string name, GameObject target)
    {
        Instantiate(System.Array.Find(particleEffects, p => p.name == name)).transform.position = target.transform.position;
    }
}
