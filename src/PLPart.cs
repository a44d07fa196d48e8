/*
 * Holds one part's scene object, its reference, its attached, counter and detached point lists and
 * its links, together with control and readiness flags. Destroy tears this state down for reuse or
 * disposal.
 */
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class PLPart
{
    public string id = string.Empty; 
    public GameObject @object;
    public PLObjRef reference;
    public Array pointsAttached;
    public Array counterPointsAttached;
    public Array links;
    public bool enableControl;
    public bool ready;
    public PLRunner runner;
    public Array pointsDetached;
    public bool detached;
    public Bounds bounds;
    
    /// <summary>
    /// Each list may be null, so each is checked before clearing. The runner, bounds, id and
    /// detached flag are left as they are.
    /// </summary>
    public virtual void Destroy()
    {
        // Destroys the GameObject at once and then nulls the field, so later checks on @object see
        // null instead of a destroyed object.
        UnityEngine.Object.DestroyImmediate(@object);
        @object = null;
        reference = null;
        if (pointsAttached != null)
        {
            pointsAttached.Clear();
            pointsAttached = null;
        }
        if (counterPointsAttached != null)
        {
            counterPointsAttached.Clear();
            counterPointsAttached = null;
        }
        if (links != null)
        {
            links.Clear();
            links = null;
        }
        enableControl = false;
        ready = false;
        if (pointsDetached != null)
        {
            pointsDetached.Clear();
            pointsDetached = null;
        }
    }
}
