/*
 * Replaces a particle renderer's material texture with the texture configured for the current
 * event type, at most once per component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DayEevntParticle : MonoBehaviour
{
    private bool loaded = false;
    private Texture event_Texture = null;
    public bool start_n_load = true;
    public  bool load_n_show  = true;

    public List<DayEventTexture> event_textures = new List<DayEventTexture>();

    [Serializable]
    public class DayEventTexture
    {
        public Public_Argument.eEVENT event_Type = Public_Argument.eEVENT.None;
        public Texture event_texture = null;
    }

    //===========================================================================================
    public void Start()
    {
        // Start and OnEnable both call LoadTexture, so the loaded flag turns the second call into
        // a cached return.
        if (start_n_load && event_textures.Count > 0) LoadTexture(load_n_show);
    }
    public void OnEnable()
    {
        if (start_n_load && event_textures.Count > 0) LoadTexture(load_n_show);
    }

    public DayEventTexture GetEventTexture()
    {
        for (int i = 0; i < event_textures.Count; i++)
        {
            // The first entry that matches wins, so a later entry with the same event type is
            // never used.
            if (event_textures[i].event_Type == Public_Argument.GET.EVENT_TYPE) return event_textures[i];
        }

        return null;
    }

    public Texture LoadTexture(bool show)
    {
        if (loaded) return event_Texture;
        // loaded is set before the lookup, so when nothing matches, every later call returns the
        // null event_Texture without searching again.
        loaded = true;

        var eventTexture = GetEventTexture();
        if (eventTexture == null || eventTexture.event_texture == null) return null;

        ParticleSystemRenderer render = GetComponent<ParticleSystemRenderer>();
        if (render != null && render.material != null)
        {
            // In Unity, render.material gives this renderer its own material instance, so other
            // renderers that share the asset keep their texture.
            this.event_Texture = render.material.mainTexture = eventTexture.event_texture;
        }

        return event_Texture;
    }
}
