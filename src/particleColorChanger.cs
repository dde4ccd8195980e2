/*
 * Every frame, in the editor as well as in play, assigns each entry's gradient to the colour over
 * lifetime of its listed particle systems.
 */
using UnityEngine;

[ExecuteInEditMode]
public class particleColorChanger : MonoBehaviour
{
    [System.Serializable]
    public class colorChange
    {
        public string Name;
        public ParticleSystem[] colored_ParticleSystem;
        public Gradient customer_Gradient;
    }

    public colorChange[] colorChangeList;

    void Update()
    {
        for (int i = 0; i < colorChangeList.Length; i++)
        {
            for (int j = 0; j < colorChangeList [i].colored_ParticleSystem.Length; j++)
            {
                // The module is a struct view, but setting its color still writes into the
                // particle system.
                ParticleSystem.ColorOverLifetimeModule col = colorChangeList [i].colored_ParticleSystem [j].colorOverLifetime;
                col.color = colorChangeList [i].customer_Gradient;
            }
        }
    }
}
