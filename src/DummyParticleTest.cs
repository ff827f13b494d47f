/*
 * Makes a glitter particle object follow the mouse while tracking is on and lets callers retint
 * one nested glitter emitter. Start caches the emitters, the Tracking setter plays or stops the
 * effect, and Update moves the object each frame while tracking is set.
 */
using UnityEngine;

public class DummyParticleTest : MonoBehaviour {

    bool tracking;

    ParticleSystem Particle_1;
    ParticleSystem Particle_2;

    // Use this for initialization
    void Start () 
    {
        Particle_1 = transform.FindChild("GlitterEffect").GetComponent<ParticleSystem>();
        Particle_2 = transform.FindChild("GlitterEffect/GlitterEffect5").GetComponent<ParticleSystem>();
    }

    public Color Shade
    {
        set
        {
            // Skips both writes when the material already has this tint. Particle_2 is null until
            // Start has run, so Shade can only be set after Start.
            if (value != Particle_2.GetComponent<Renderer>().material.GetColor("_TintColor"))
            {
                Particle_2.GetComponent<Renderer>().material.SetColor("_TintColor", value);
                Particle_2.startColor = value;
            }
        }        
    }

    public bool Tracking
    {
        get
        {
            return tracking;
        }
        set
        {
            tracking = value;

            if (!tracking)
            {
                // Passing true stops or plays the first child's particle system together with all
                // of its child systems.
                transform.GetChild(0).GetComponent<ParticleSystem>().Stop(true);
            }
            else
            {
                transform.GetChild(0).GetComponent<ParticleSystem>().Play(true);
            }
        }
    }

    void Update()
    {
        if(tracking)
        { 
            transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Keeps the x and y from the screen-to-world conversion and pins z at -0.01.
            transform.position = new Vector3(transform.position.x, transform.position.y, -0.01f);
        }
    }
}
