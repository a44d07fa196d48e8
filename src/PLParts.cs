/*
 * Holds one parts set: its map placement, its assemble lists, its parts split into unassembled and
 * assembled lists, and the part currently being handled with its source and destination
 * references. The main constructor creates an empty GameObject that acts as the root of the
 * assembled result and wraps it in a ready PLPart. Destroy releases everything, including every
 * part in listPart.
 */
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class PLParts
{
    public string id = string.Empty;
    public string desc;
    public string mapName;
    public int mapSeq;
    /// <summary>
    /// Defaults to 1.0 so a map with no scale set is shown at its natural size.
    /// </summary>
    public float mapScale = 1.0f;
    public Vector2 mapPos;
    public int maximumAssembleOrder;
    public float ratioColor0;
    public float ratioColor1;
    public Array listAssemble;
    public Array listAvailableAssemble;
    public int countOfFactor;
    public Array listPart;
    public Array unassembledListPart;
    public Array assembledListPart;
    /// <summary>
    /// Root part that assembled pieces are gathered under; it has its own GameObject named after
    /// the set id.
    /// </summary>
    public PLPart assembledPart;
    public bool loadLinks;
    public Array listSubparts;
    public Array pointsAttached;
    public bool complete;

    public PLSlot slot;
    public PLPart handlingPart0;
    public PLPart handlingPart1;
    public PLObjRef handlingSrc0;
    public PLObjRef handlingSrc1;
    public PLObjRef handlingDst0;
    public PLObjRef handlingDst1;

    
    /// <summary>
    /// listAssemble and listPart are not created here, so Destroy can be called only after they
    /// have been filled elsewhere.
    /// </summary>
    public PLParts(String _id, String _desc, String _mapName)
    {
        id = _id;
        desc = _desc;
        mapName = _mapName;

        assembledPart = new PLPart();
        GameObject part = new GameObject(id);
        // Layer 0 is Unity's Default layer.
        part.layer = 0;
        assembledPart.@object = part;
        assembledPart.id = id;
        assembledPart.detached = false;
        // All four point and link lists start empty rather than null, and enableControl is true,
        // so the assembled root can be used at once.
        assembledPart.pointsAttached = new Array();
        assembledPart.counterPointsAttached = new Array();
        assembledPart.links = new Array();
        assembledPart.pointsDetached = new Array();
        assembledPart.enableControl = true;

        unassembledListPart = new Array();
        assembledListPart = new Array();
        
        mapSeq = 0;
        complete = false;
    }

    /// <summary>
    /// Leaves every list and the assembled part null, so this form is not ready for Destroy.
    /// </summary>
    public PLParts()
    {
        id = string.Empty;
        desc = string.Empty;
        mapName = string.Empty;
    	mapSeq = 0;
       	complete = false;
    }
    
    /// <summary>
    /// The optional lists listSubparts and pointsAttached are null-checked; the other lists and
    /// assembledPart must be non-null here.
    /// </summary>
    public virtual void Destroy()
    {
        listAssemble.Clear();
        listAssemble = null;
        countOfFactor = 0;
        UnityEngine.Object.Destroy(assembledPart.@object, 0.1f); 
        assembledPart.Destroy();
        assembledPart = null;
        
        unassembledListPart.Clear();
        unassembledListPart = null;
        assembledListPart.Clear();
        assembledListPart = null;
        
		// Each part is destroyed before the list is cleared, because clearing alone would leave
		// their GameObjects in the scene.
		for (int i = 0; i < listPart.length; ++i) {
			PLPart part = listPart[i] as PLPart;
			part.Destroy();
		}        

        listPart.Clear();
        listPart = null;
        
        if (listSubparts != null)
        {
            listSubparts.Clear();
            listSubparts = null;
        }
        if (pointsAttached != null)
        {
            pointsAttached.Clear();
            pointsAttached = null;
        }
        slot = null;
    }
}
