/*
 * Acts as the tree's top: it claims Root in CustomAwake, dispatches Start from Unity's Start and
 * Update each frame with Time.deltaTime, and sends events to root_child.
 */
using UnityEngine;

public class UpdaterRoot : Updater
{
    private eEVENT_TYPE e_type = eEVENT_TYPE.Count;
    public eEVENT_TYPE EVENT_TYPE
    {
        get { return e_type; }
    }

    public bool PLAYING
    {
        get { return EVENT_TYPE >= eEVENT_TYPE.PlayingGame; }
    }

    public bool LOADED_TEMPLATE
    {
        get { return EVENT_TYPE > eEVENT_TYPE.LoadTemplate; }
    }

    protected override void CustomAwake()
    {
        Root = this;
    }

    public override void RecurEvent(eEVENT_TYPE type, float delta)
    {
        // Keeps the last non-Update event so PLAYING and LOADED_TEMPLATE can compare it with the
        // enum order; it holds Count until one is dispatched.
        if( type != eEVENT_TYPE.Update )
        {
            e_type = type;
        }

        for( int child_idx = 0, end = root_child.Count; child_idx < end; ++child_idx )
        {
            if( root_child[child_idx] != null && root_child[child_idx].IsUpdateAble() )
            {
                if( !root_child[child_idx].map_Event.ContainsKey( type ) ) continue;

                root_child[child_idx].map_Event[type]( delta );
            }
        }
    }

    public void Start()
    {
        CustomStart( 0f );
    }

    public void Update()
    {
        CustomUpdate( Time.deltaTime );
    }
}
