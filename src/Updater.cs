/*
 * Builds a tree of Updater components that follows the transform hierarchy and passes lifecycle
 * events down it. Awake fills map_Event with one handler per event, then Attach registers the
 * object with the nearest Updater above it, or with the static root_child list at the top. Each
 * default Custom handler calls RecurEvent, which runs the same event on every active child, so
 * events travel level by level. OnDestroy runs CustomDestroy and then Detach.
 */
using System.Collections.Generic;
using UnityEngine;

public class Updater : MonoBehaviour
{
    /// <summary>
    /// UpdaterRoot compares these values by their order; Count only bounds the loop in Awake.
    /// </summary>
    public enum eEVENT_TYPE
    {
        None = 0,
        Start,
        LoadTemplate,
        Title,
        Intro,
        Init,
        LoadData,
        LoadLand,
        StartGame,
        PlayingGame,
        Update,
        Reset,
        ResetGem,
        CloudLoad,
        Enable,
        Disable,
        OnAR,
        OffAR,
        ChangeLanguage,
        Count,
    }

    private Transform _tr;
    public Transform TR
    {
        get
        {
            if( _tr == null )
            {
                _tr = transform;
            }
            return _tr;
        }
    }

    protected static Updater Root = null;
    protected List<Updater> list_child = new List<Updater>();
    [HideInInspector]
    public Dictionary<eEVENT_TYPE, System.Action<float>> map_Event = new Dictionary<eEVENT_TYPE, System.Action<float>>();

    void Awake()
    {
        CustomAwake();

        for( eEVENT_TYPE i = eEVENT_TYPE.None; i < eEVENT_TYPE.Count; ++i )
        {
            try
            {
                // Add throws ArgumentException only for a key already present, so an entry a
                // subclass put in during CustomAwake is kept; None is stored with a null action.
                map_Event.Add( i, GetAction( i ) );
            }
            catch( System.ArgumentException )
            {
            }
        }

        Attach();
    }

    /// <summary>
    /// The delegates are bound to this object and dispatch virtually, so subclass overrides are
    /// what the table calls.
    /// </summary>
    System.Action<float> GetAction(eEVENT_TYPE e)
    {
        switch( e )
        {
            case eEVENT_TYPE.Start: return CustomStart;
            case eEVENT_TYPE.LoadTemplate: return CustomLoadTemplate;
            case eEVENT_TYPE.Title: return CustomTitle;
            case eEVENT_TYPE.Intro: return CustomIntro;
            case eEVENT_TYPE.Init: return CustomInit;
            case eEVENT_TYPE.LoadData: return CustomLoadData;
            case eEVENT_TYPE.LoadLand: return CustomLoadLand;
            case eEVENT_TYPE.StartGame: return CustomStartGame;
            case eEVENT_TYPE.PlayingGame: return CustomPlayingGame;
            case eEVENT_TYPE.Update: return CustomUpdate;
            case eEVENT_TYPE.Reset: return CustomReset;
            case eEVENT_TYPE.ResetGem: return CustomResetGem;
            case eEVENT_TYPE.CloudLoad: return CustomCloudLoad;
            case eEVENT_TYPE.Enable: return CustomEnable;
            case eEVENT_TYPE.Disable: return CustomDisable;
            case eEVENT_TYPE.OnAR: return CustomOnAR;
            case eEVENT_TYPE.OffAR: return CustomOffAR;
            case eEVENT_TYPE.ChangeLanguage: return CustomChangeLanguage;
        }
        return null;
    }

    protected virtual void CustomAwake()
    {
    }

    /// <summary>
    /// The child count is read once, so children attached during dispatch wait for the next event;
    /// an inactive child is skipped with everything below it, since deeper levels are reached only
    /// through its handler.
    /// </summary>
    public virtual void RecurEvent(eEVENT_TYPE type, float delta)
    {
        for( int child_idx = 0, end = list_child.Count; child_idx < end; ++child_idx )
        {
            if( list_child[child_idx] != null && list_child[child_idx].IsUpdateAble() && list_child[child_idx].map_Event.ContainsKey( type ) )
            {
                list_child[child_idx].map_Event[type]( delta );
            }
        }
    }

    /// <summary>
    /// Every default handler just forwards; an override that skips the base call cuts its subtree
    /// off from that event.
    /// </summary>
    public virtual void CustomStart(float delta)
    {
        RecurEvent( eEVENT_TYPE.Start, delta );
    }

    public virtual void CustomLoadTemplate(float delta)
    {
        RecurEvent( eEVENT_TYPE.LoadTemplate, delta );
    }

    public virtual void CustomTitle(float delta)
    {
        RecurEvent( eEVENT_TYPE.Title, delta );
    }

    public virtual void CustomIntro(float delta)
    {
        RecurEvent( eEVENT_TYPE.Intro, delta );
    }

    public virtual void CustomInit(float delta)
    {
        RecurEvent( eEVENT_TYPE.Init, delta );
    }

    public virtual void CustomLoadData(float delta)
    {
        RecurEvent( eEVENT_TYPE.LoadData, delta );
    }

    public virtual void CustomLoadLand(float delta)
    {
        RecurEvent( eEVENT_TYPE.LoadLand, delta );
    }

    public virtual void CustomStartGame(float delta)
    {
        RecurEvent( eEVENT_TYPE.StartGame, delta );
    }

    public virtual void CustomPlayingGame(float delta)
    {
        RecurEvent( eEVENT_TYPE.PlayingGame, delta );
    }

    public virtual void CustomUpdate(float delta)
    {
        RecurEvent( eEVENT_TYPE.Update, delta );
    }

    public virtual void CustomReset(float delta)
    {
        RecurEvent( eEVENT_TYPE.Reset, delta );
    }

    public virtual void CustomResetGem(float delta)
    {
        RecurEvent( eEVENT_TYPE.ResetGem, delta );
    }

    public virtual void CustomCloudLoad(float delta)
    {
        RecurEvent( eEVENT_TYPE.CloudLoad, delta );
    }

    public virtual void CustomEnable(float delta)
    {
        RecurEvent( eEVENT_TYPE.Enable, delta );
    }

    public virtual void CustomDisable(float delta)
    {
        RecurEvent( eEVENT_TYPE.Disable, delta );
    }

    public virtual void CustomOnAR(float delta)
    {
        RecurEvent( eEVENT_TYPE.OnAR, delta );
    }

    public virtual void CustomOffAR(float delta)
    {
        RecurEvent( eEVENT_TYPE.OffAR, delta );
    }

    public virtual void CustomChangeLanguage( float delta )
    {
        RecurEvent( eEVENT_TYPE.ChangeLanguage, delta );
    }

    /// <summary>
    /// A child reaching Root, or any parent while no Root exists, goes into the shared root_child
    /// list; others go into list_child. Duplicates are not checked, so a child attached twice gets
    /// each event twice.
    /// </summary>
    public void AttachChild( Updater child )
    {
        if( Root == null && this is UpdaterRoot )
        {
            Root = this;
        }
        if( child == null )
        {
            return;
        }
        if( Root == null || Root == this )
        {
            root_child.Add( child );
        }
        else
        {
            list_child.Add( child );
        }
    }

    public void DetachChild( Updater child )
    {
        if( child == null )
        {
            return;
        }
        // Only Root removes from root_child; every other parent searches its own list_child, and
        // only the first match is removed.
        if( Root == this )
        {
            for( int child_idx = 0, end = root_child.Count; child_idx < end; ++child_idx )
            {
                if( root_child[child_idx] == child )
                {
                    root_child.RemoveAt( child_idx );
                    break;
                }
            }
        }
        else
        {
            for( int child_idx = 0, end = list_child.Count; child_idx < end; ++child_idx )
            {
                if( list_child[child_idx] == child )
                {
                    list_child.RemoveAt( child_idx );
                    break;
                }
            }
        }
    }

    /// <summary>
    /// activeSelf reads only this object's own flag, not its parents'.
    /// </summary>
    public bool IsUpdateAble()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Returns the first Updater found from tr upward, including one on tr itself; past the top it
    /// returns Root, which may still be null.
    /// </summary>
    public Updater FindParent(Transform tr = null)
    {
        if( tr == null )
        {
            return Root;
        }

        Updater temp = tr.GetComponent<Updater>();
        if( temp != null )
        {
            return temp;
        }

        return FindParent( tr.parent );
    }

    public void Attach()
    {
        if( Root == null && this is UpdaterRoot )
        {
            Root = this;
        }

        if( Root == this ) return;

        // Starting at the parent keeps the object from finding itself; top-level objects land in
        // root_child either way, directly or through Root.AttachChild.
        Updater parent = FindParent( transform.parent );
        if( parent != null )
        {
            parent.AttachChild( this );
        }
        else
        {
            root_child.Add( this );
        }
    }

    public void Detach()
    {
        if( Root == this ) return;

        // The parent is looked up again rather than stored, so it matches Attach only while the
        // object stays under the same Updater.
        Updater parent = FindParent( transform.parent );
        if( parent != null )
        {
            parent.DetachChild( this );
        }
        else
        {
            root_child.Remove( this );
        }
    }

    public void OnDestroy()
    {
        CustomDestroy();
        Detach();
    }

    public virtual void CustomDestroy()
    {
    }

    /// <summary>
    /// Static, so it outlives scene loads and depends on Detach in OnDestroy to drop entries.
    /// </summary>
    protected static List<Updater> root_child = new List<Updater>();
}
