using UnityEngine;

public class ParticleAutoDestruction : MonoBehaviour
{
    // Start is called before the first frame update
    private ParticleSystem[] particleSystems;
    void Start()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (this.name == "VenomSpellMain" || this.name == "BlueSpellMain")
        {
            return;
        }

        var allParticlesStopped = true;
        foreach (var p in particleSystems)
        {
            if (!p.isStopped)
            {
                allParticlesStopped = false;
            }
        }
        if (allParticlesStopped)
        {
            Destroy(this.gameObject);
        }
    }
}
