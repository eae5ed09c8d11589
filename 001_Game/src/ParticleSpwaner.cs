using UnityEngine;

/// <summary>
/// Spawns its effect prefab under itself on the first Play and plays it again on each later one.
/// withChildren is passed on to ParticleSystem.Play.
/// </summary>
public class ParticleSpwaner : MonoBehaviour
{
    public GameObject Prefab;

    private ParticleSystem _particle;

    public void Play(bool withChildren)
    {
        if (_particle == null)
        {
            _particle = Instantiate(Prefab, transform).GetComponentInChildren<ParticleSystem>(true);
        }
        _particle.Play(withChildren);
    }
}
