/*
 * Serializable record of one link between two points, with their shapes, a counter object, a type,
 * and state for weakness, link time and completion. Three constructors build an empty link, a copy
 * of another link, or a link from given objects.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PLLink
{                    
    public int type;
    public GameObject point0;
    public GameObject point1;
    public GameObject shape0;
    public GameObject shape1;
    public GameObject counter;
    public bool weak;
    public float timeLinked;
    public bool complete;
    
    public PLLink() 
    {
        type = 0;
        point0 = null;
        point1 = null;
        shape0 = null;
        shape1 = null;
        counter = null;
        timeLinked = 0;
        weak = false;
        complete = false;
    }
    
    /// <summary>
    /// Copies the type and all five object references but resets timeLinked, weak and complete, so
    /// the copy starts as a new, unlinked link between the same objects.
    /// </summary>
    public PLLink(PLLink link)
    {
        type = link.type;
        point0 = link.point0;
        point1 = link.point1;
        shape0 = link.shape0;
        shape1 = link.shape1;
        counter = link.counter;
        timeLinked = 0;
        weak = false;
        complete = false;        
    }
    
    /// <summary>
    /// Type is left at 0 here; callers that need another type set it afterwards.
    /// </summary>
    public PLLink(GameObject _point0, GameObject _point1, GameObject _shape0, GameObject _shape1, GameObject _counter) 
    {
        type = 0;
        point0 = _point0;
        point1 = _point1;
        shape0 = _shape0;
        shape1 = _shape1;
        counter = _counter;
        timeLinked = 0;
        weak = false;
        complete = false;
    }
}
