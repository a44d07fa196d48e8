using UnityEngine;

[System.Serializable]
public class PLMeshMaterialFactor {

	public string	name;				// material name
	// variables for the property panel
	public GameObject		mesh;                       // target mesh
	public MeshCollider		meshCollider;               // mesh collider to apply paints.
	public Color			colorMain;					// main color
	public Color			colorSpec;					// specular color
	public Color			colorRefl;					// reflection color
	public float			shiness;					// specular factor
	public Texture			texRefl;			        // reflection texture

	/// <summary>
	/// Initializes a new instance of the <see cref="PLMeshMaterialFactor"/> class.
	/// </summary>
	public PLMeshMaterialFactor() {
		name							= string.Empty;
		mesh							= null;
		meshCollider					= null;
		colorMain						= Color.clear;
		colorSpec						= Color.clear;
		colorRefl						= Color.clear;
		shiness							= 0;
		texRefl                         = null;
	}

	public PLMeshMaterialFactor(PLMaterial mat, GameObject _mesh) {
		Copy(mat.factor);
		// Copy already called SetMeshCollider while mesh was still null, which did nothing. The
		// collider is only looked up by the call after mesh is assigned.
		mesh							= _mesh;
		SetMeshCollider();
	}
	public PLMeshMaterialFactor(PLMeshMaterialFactor factor) {
		Copy(factor);
		mesh							= factor.mesh;
		SetMeshCollider();
	}

	/// <summary>
	/// Copys from PLMaterial.
	/// </summary>
	/// <param name="mat">Mat</param>
	public virtual void Copy(PLMaterial mat) {
		Copy(mat.factor);
		SetMeshCollider();
	}
	/// <summary>
	/// Copies the look only. mesh and meshCollider keep their current values, so callers must set
	/// mesh themselves.
	/// </summary>
	public virtual void Copy(PLMeshMaterialFactor factor) {
		name							= factor.name;
		colorMain						= factor.colorMain;
		colorSpec						= factor.colorSpec;
		colorRefl						= factor.colorRefl;
		shiness							= factor.shiness;
		texRefl                         = factor.texRefl;
		SetMeshCollider();
	}

    /// <summary>
    /// Reuses the mesh's existing MeshCollider and only adds one when none is found. With no mesh,
    /// meshCollider is left unchanged.
    /// </summary>
    public virtual void SetMeshCollider() {
        // mesh object control related.
        if (mesh) {
            meshCollider                = (MeshCollider)mesh.GetComponent(typeof(MeshCollider));
            if (meshCollider == null)   meshCollider = (MeshCollider)mesh.AddComponent(typeof(MeshCollider));
        }
    }
}
