/*
 * Loads, saves and releases the state of one content item in two separate phases: assembly on the
 * workbench, and painting of the built model in the showroom. LoadAssembles runs a fixed chain.
 * LoadAssembleEssence reads the parts definition from Resources, LoadObjectRunner instantiates the
 * runner hierarchy, AnalysisRunner binds each basic part to its object, runner and attach points,
 * and LoadAssembleData restores progress from "<name>_Assemble.xml". LoadModeling instantiates the
 * model, reads its assets with LoadAsset, then reads its userdata sets from "<name>_Userdata.xml"
 * or builds defaults. SaveData writes the file that matches the active scene, and Drop and
 * DestroyObjectModel release what the two loaders built.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Object = UnityEngine.Object;

[Serializable]
public partial class PLContent
{
	public string p_id;
	/// <summary>
	/// Folder name under Resources/Contents and prefix of both save files. For a name "X", the
	/// essence is read from "Contents/X/AssembleEssence" and progress is written to
	/// "X_Assemble.xml".
	/// </summary>
	public string p_name;
	public int p_countOfRunner;
	/// <summary>
	/// When false, LoadAssembles passes reset=true to LoadAssembleData, so a saved assembly file is
	/// ignored and every part starts unassembled.
	/// </summary>
	public bool p_progress;
	public bool p_completeAssemble;
	public bool p_purchased;
	/// <summary>
	/// Slots rebuilt from the save file by LoadAssembleData, then reordered and renumbered by slot
	/// index; Drop destroys them and sets the list to null.
	/// </summary>
	public Array p_listSlot;
	/// <summary>
	/// PLRunner entries in essence order. Characters 1–2 of a basic part id give its one-based
	/// position here, so runner number 1 is entry 0.
	/// </summary>
	public Array p_listRunner;
	public int p_countOfRunnerDefault;
	public float p_mapScale;
	/// <summary>
	/// Every PLParts from the essence file in document order; a parts nests another by holding that
	/// earlier entry's assembledPart in its listPart.
	/// </summary>
	public Array p_listParts;
	/// <summary>
	/// The parts named by the goalParts attribute of the AssembleEssence element, or null when no
	/// parts has that id.
	/// </summary>
	public PLParts p_goalParts;
	/// <summary>
	/// Root of the instantiated "runners" prefab; counter attach points are searched under it, and
	/// a null value makes Drop return at once.
	/// </summary>
	public GameObject p_objectMaster;
	/// <summary>
	/// Horizontal step between neighbouring runners, set by AnalysisRunner and used by
	/// LoadAssembles to lay out the per-runner camera positions.
	/// </summary>
	public float p_intervalRunner;
	/// <summary>
	/// X of the first and the last runner object as LoadObjectRunner placed them; AnalysisRunner
	/// derives p_intervalRunner from the pair.
	/// </summary>
	public float p_boundRunnerBegin;
	public float p_boundRunnerEnd;
	public PLRunner p_selectedRunner;
	public PLSlot p_selectedSlot;
	public PLParts p_selectedParts;
	public PLPart p_detachedPart;
	public PLPart p_selectedPart;
	public PLLink p_selectedLink;
	public GameObject p_objectModel;
	/// <summary>
	/// Position, rotation and scale of the model captured right after LoadModeling placed it.
	/// </summary>
	public PLObjRef p_objectModelReference;
	public Array p_listModelevent;
	public Array p_listDirt;
	public Array p_listScratch;
	public Array p_listSticker;
	public PLMeshMaterialFactor p_selectedFactor;
	public PLMeshMaterialFactor p_pickedFactor;
	public PLUserdata p_selectedUserdata;
	/// <summary>
	/// Userdata sets, normally s_countOfUserdata of them; LoadModeling applies entries 2 down to 0
	/// and leaves entry 0 selected.
	/// </summary>
	public Array p_listUserdata;
	/// <summary>
	/// Four slot textures loaded lazily by LoadAssembles, in the order master slot, slot, master
	/// slot frame, slot frame.
	/// </summary>
	public Texture[] p_texSlot;
	public Texture p_texSlotMask;
	/// <summary>
	/// Dim-bar textures, index 0 off and index 1 on, loaded together with p_texSlot; Drop nulls
	/// both arrays together.
	/// </summary>
	public Texture[] p_texSlotDim;
	public GameObject p_saveSlot;
	/// <summary>
	/// Set once by the constructor, which also copies its two scene references into the fields
	/// below at that moment.
	/// </summary>
	private MainFrm p_mainFrm;
	private PLSceneWorkbench p_sceneWorkbench;
	private PLSceneShowroom p_sceneShowroom;

	/// <summary>
	/// Number of userdata sets CreateUserdata builds; only set 0 may take values from the sample
	/// reference, the others start from the first asset and material entries.
	/// </summary>
	[NonSerialized]
	public static int s_countOfUserdata = 3;
	
	/// <summary>
	/// Only stores the arguments and caches the workbench and showroom scenes from mainFrm, which
	/// must not be null; no resources are loaded until LoadAssembles or LoadModeling.
	/// </summary>
	public PLContent(string id, string name, int countOfRunner, bool complete, bool progress, bool purchased, MainFrm mainFrm)
	{
		p_mainFrm = mainFrm;
		p_sceneWorkbench = p_mainFrm.p_sceneWorkbench;
		p_sceneShowroom = p_mainFrm.p_sceneShowroom;
		p_id = id;
		p_name = name;
		p_countOfRunner = countOfRunner;
		p_completeAssemble = complete;
		p_progress = progress;
		p_purchased = purchased;
		// Null textures tell LoadAssembles to load them on its next call.
		p_texSlot = null;
		p_texSlotMask = null;
		p_texSlotDim = null;
	}
	
	/// <summary>
	/// Builds the whole workbench state and always returns true. Both cameras must exist on
	/// p_mainFrm, and the essence must define at least one runner.
	/// </summary>
	public virtual bool LoadAssembles()
	{
		// Both scenes receive p_mainFrm.p_content rather than this object directly.
		p_sceneWorkbench.p_content = p_mainFrm.p_content;
		p_sceneShowroom.p_content = p_mainFrm.p_content;
		// Textures are loaded only when absent; Drop nulls them, so the first load after a Drop
		// fetches them again.
		if (RuntimeServices.op_Equality(p_texSlot, null))
		{
			p_texSlot = new Texture[4];
			p_texSlot[0] = (Texture2D)Resources.Load("UI/Workbench/master_slot", typeof(Texture2D));
			p_texSlot[1] = (Texture2D)Resources.Load("UI/Workbench/slot", typeof(Texture2D));
			p_texSlot[2] = (Texture2D)Resources.Load("UI/Workbench/master_slot_frame", typeof(Texture2D));
			p_texSlot[3] = (Texture2D)Resources.Load("UI/Workbench/slot_frame", typeof(Texture2D));
		}
		if (p_texSlotMask == null)
		{
			p_texSlotMask = (Texture2D)Resources.Load("UI/Workbench/mask_slot", typeof(Texture2D));
		}
		if (RuntimeServices.op_Equality(p_texSlotDim, null))
		{
			p_texSlotDim = new Texture[2];
			p_texSlotDim[0] = (Texture2D)Resources.Load("UI/Workbench/dim_bar_off", typeof(Texture2D));
			p_texSlotDim[1] = (Texture2D)Resources.Load("UI/Workbench/dim_bar_on", typeof(Texture2D));
		}
		// The runner camera is reset to its maximum orthographic size at the origin before the
		// runners are built.
		Camera camRunner = p_mainFrm.p_camRunner;
		camRunner.orthographicSize = PLScene.s_camOrthoSizeMax;
		camRunner.transform.position = Vector3.zero;
		// The order matters. LoadObjectRunner iterates p_listRunner filled by the essence,
		// AnalysisRunner reads the runner objects, and LoadAssembleData reparents the part objects
		// that AnalysisRunner bound.
		LoadAssembleEssence();
		LoadObjectRunner();
		AnalysisRunner();
		LoadAssembleData(!p_progress);
		Array positions = new Array();
		// The screen-to-world conversion below depends on the runner camera's current size and
		// position, so the final values of 10.5 and z −10 are set before it runs.
		camRunner.orthographicSize = 10.5f;
		camRunner.transform.position = new Vector3(0, 0, -10);
		// Requires a non-empty runner list; the first runner's x is the base offset of every
		// stored position.
		object firstObject = p_listRunner[0];
		if (!(firstObject is PLRunner))
		{
			firstObject = RuntimeServices.Coerce(firstObject, typeof(PLRunner));
		}
		PLRunner firstRunner = (PLRunner)firstObject;
		// Walks twelve workbench objects starting at INFORMATION_COMPONENT.RUNNER01. Each object's
		// bounds centre is projected to the screen through the main camera, then back to the world
		// through the runner camera, mirrored and shifted by the first runner x plus i steps.
		// Example: worldPoint (1.5, 2), first runner x 0, interval 3, i 2 gives (−1.5 + 0 + 6, −2,
		// −10) = (4.5, −2, −10).
		for (int i = 0; i < 12; i++)
		{
			GameObject runnerObject = p_sceneWorkbench.p_objects[i + (int)INFORMATION_COMPONENT.RUNNER01];
			Vector3 screenPoint = p_mainFrm.camera.WorldToScreenPoint(runnerObject.renderer.bounds.center);
			Vector3 worldPoint = camRunner.ScreenToWorldPoint(screenPoint);
			positions.Push(new Vector3(-worldPoint.x + firstRunner.@object.transform.position.x + p_intervalRunner * i, -worldPoint.y, -10));
		}
		p_sceneWorkbench.p_camRunnerPositionDefault = positions;
		return true;
	}
	
	/// <summary>
	/// Rebuilds p_listRunner and p_listParts in one forward pass over the item's AssembleEssence
	/// text asset. Elements are matched by name only, so reading order decides the links. An
	/// Assemble joins the most recently read Parts, and a Parts can reuse another only if that one
	/// appeared earlier.
	/// </summary>
	public virtual void LoadAssembleEssence()
	{
		PLParts parts = null;
		string goalName = null;
		p_listRunner = new Array();
		p_listParts = new Array();
		TextAsset textAsset = (TextAsset)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Contents/", p_name), "/AssembleEssence"));
		StringReader input = new StringReader(textAsset.text);
		XmlTextReader xmlTextReader = new XmlTextReader(input);
		// A null resolver stops the reader from fetching any external DTD or entity.
		xmlTextReader.XmlResolver = null;
		xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
		while (xmlTextReader.Read())
		{
			if (xmlTextReader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			if (xmlTextReader.Name == "AssembleEssence")
			{
				goalName = xmlTextReader.GetAttribute("goalParts");
			}
			else if (xmlTextReader.Name == "Runner")
			{
				// The runner is not pushed here; p_listRunner goes to its constructor, and later
				// code indexes the list by runner number.
				PLRunner runner = new PLRunner(p_listRunner, false, false, p_mainFrm);
				runner.id = xmlTextReader.GetAttribute("id");
			}
			else if (xmlTextReader.Name == "Parts")
			{
				parts = new PLParts(xmlTextReader.GetAttribute("id"), xmlTextReader.GetAttribute("desc"), xmlTextReader.GetAttribute("mapName"));
				parts.listPart = new Array();
				parts.listAssemble = new Array();
				// Each comma-separated name becomes one entry. If it names an earlier Parts, that
				// parts' assembledPart is reused, which nests the sub-assembly. Otherwise a bare
				// PLPart holding only the id is created, and AnalysisRunner later fills it in if
				// it is basic. Example: "A,B" with B an earlier Parts id gives [new part A,
				// B.assembledPart].
				string[] names = xmlTextReader.GetAttribute("listPart").Split(',');
				for (int i = 0; i < names.Length; i++)
				{
					PLParts subParts = FindPartsByName(names[i]);
					PLPart part = null;
					if (subParts != null)
					{
						part = subParts.assembledPart;
					}
					else
					{
						part = new PLPart();
						part.id = names[i];
					}
					parts.listPart.Push(part);
				}
				// Counts direct entries only, so a nested sub-assembly counts as one factor.
				parts.countOfFactor = parts.listPart.length;
				p_listParts.Push(parts);
			}
			else if (xmlTextReader.Name == "Assemble")
			{
				// Adds to the current `parts`, so an Assemble element needs a Parts element before
				// it.
				PLAssemble assemble = new PLAssemble();
				assemble.order = UnityBuiltins.parseInt(xmlTextReader.GetAttribute("order"));
				assemble.type = UnityBuiltins.parseInt(xmlTextReader.GetAttribute("type"));
				assemble.nameFactor0 = xmlTextReader.GetAttribute("nameFactor0");
				assemble.nameFactor1 = xmlTextReader.GetAttribute("nameFactor1");
				parts.listAssemble.Push(assemble);
				// Keeps the largest order seen in this parts, compared against whatever value
				// PLParts starts with.
				if (assemble.order > parts.maximumAssembleOrder)
				{
					parts.maximumAssembleOrder = assemble.order;
				}
			}
		}
		xmlTextReader.Close();
		// Resolved after the pass because the goalParts name may refer to a Parts element later in
		// the file.
		p_goalParts = FindPartsByName(goalName);
	}
	
	/// <summary>
	/// Completes every basic part from the runner objects and records its attach points, then
	/// derives the runner bounds and spacing. It must run after LoadObjectRunner, because it reads
	/// runner.@object and looks for part objects under it.
	/// </summary>
	public virtual void AnalysisRunner()
	{
		for (int i = 0; i < p_listParts.length; i++)
		{
			Array partList = ((PLParts)p_listParts[i]).listPart;
			for (int j = 0; j < partList.length; j++)
			{
				PLPart part = (PLPart)partList[j];
				// Non-basic entries are the assembledParts of other parts; their attach points are
				// gathered later by RegistAttachPoint.
				if (!IsBasicPart(part))
				{
					continue;
				}
				part.@object = FindPartObjectByName(part.id);
				// The runner number comes from characters 1–2 of the id: an id whose second and
				// third characters are "03" gets p_listRunner[2].
				part.runner = (PLRunner)p_listRunner[UnityBuiltins.parseInt(part.id.Substring(1, 2)) - 1];
				Transform transform = part.@object.transform;
				// Snapshot of the part's untouched placement and material colour together with its
				// runner object, taken before any saved assembly moves it.
				part.reference = new PLObjRef(transform.position, transform.rotation, transform.localScale, part.@object.renderer.material.color, part.runner.@object);
				part.pointsAttached = new Array();
				part.counterPointsAttached = new Array();
				part.links = new Array();
				part.pointsDetached = new Array();
				part.enableControl = true;
				part.detached = false;
				// Each direct child of the part is a candidate attach point. Its counterpart has
				// the same name with the last character switched: an ending of "0" becomes "1",
				// and any other ending becomes "0", e.g. "pin0" ↔ "pin1". Only points whose
				// counterpart exists under p_objectMaster are kept, pushed to both lists at the
				// same index.
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
				while (enumerator.MoveNext())
				{
					Transform point = (Transform)enumerator.Current;
					string name = point.name;
					GameObject counter = p_mainFrm.FindObjectByName(p_objectMaster, RuntimeServices.op_Addition(name.Substring(0, name.Length - 1), name.EndsWith("0") ? "1" : "0"));
					if (counter != null)
					{
						part.pointsAttached.Push(point.gameObject);
						part.counterPointsAttached.Push(counter);
					}
					UnityRuntimeServices.Update(enumerator, point);
				}
			}
		}
		// Bounds come from the first and last runner x. Example: 4 runners at x 0 and 9 give an
		// interval of (9 − 0) / 3 = 3. With a single runner the interval falls back to that
		// runner's renderer width.
		PLRunner firstRunner = (PLRunner)p_listRunner[0];
		PLRunner lastRunner = (PLRunner)p_listRunner[p_listRunner.length - 1];
		p_boundRunnerBegin = firstRunner.@object.transform.position.x;
		p_boundRunnerEnd = lastRunner.@object.transform.position.x;
		p_intervalRunner = firstRunner.@object.renderer.bounds.size.x;
		if (p_listRunner.length > 1)
		{
			p_intervalRunner = (p_boundRunnerEnd - p_boundRunnerBegin) / (p_listRunner.length - 1);
		}
		// Maps are added only after every basic part has been bound to its runner.
		for (int k = 0; k < p_listRunner.length; k++)
		{
			((PLRunner)p_listRunner[k]).AddMap(true);
		}
	}
	
	/// <summary>
	/// Builds the showroom model once. It returns false without changes if p_objectModel already
	/// exists, and true after a build. DestroyObjectModel nulls the model, so the next call builds
	/// it again.
	/// </summary>
	public virtual bool LoadModeling()
	{
		p_sceneWorkbench.p_content = p_mainFrm.p_content;
		p_sceneShowroom.p_content = p_mainFrm.p_content;
		int result;
		// Unity object truthiness: a destroyed model also counts as absent.
		if (p_objectModel)
		{
			result = 0;
		}
		else
		{
			p_objectModel = (GameObject)Object.Instantiate((GameObject)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Contents/", p_name), "/model"), typeof(GameObject)));
			p_objectModel.name = "model";
			// Autoplay is turned off and playback stopped, so no clip runs until a model event
			// starts one.
			p_objectModel.animation.playAutomatically = false;
			p_objectModel.animation.Stop();
			Transform modelTransform = p_objectModel.transform;
			// Each direct child receives its own new "Shaders/Model" material through
			// p_mainFrm.SetMaterialRecursively.
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(modelTransform);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Transform))
				{
					current = RuntimeServices.Coerce(current, typeof(Transform));
				}
				Transform child = (Transform)current;
				if (child.gameObject)
				{
					Material mat = new Material(Shader.Find("Shaders/Model"));
					p_mainFrm.SetMaterialRecursively(child.gameObject, mat);
					UnityRuntimeServices.Update(enumerator, child);
				}
			}
			modelTransform.position = Vector3.zero;
			// localEulerAngles returns a copy, so each axis is read, changed and written back in
			// turn, ending at (340, 28, 341) as Unity reports them after each write.
			Vector3 angles = modelTransform.localEulerAngles;
			angles.x = 340f;
			modelTransform.localEulerAngles = angles;
			angles = modelTransform.localEulerAngles;
			angles.y = 28f;
			modelTransform.localEulerAngles = angles;
			angles = modelTransform.localEulerAngles;
			angles.z = 341f;
			modelTransform.localEulerAngles = angles;
			// Final placement: x stays 0 from the reset above, y is 0.5 and z is s_depthRunner.
			Vector3 position = modelTransform.position;
			position.y = 0.5f;
			modelTransform.position = position;
			position = modelTransform.position;
			position.z = PLScene.s_depthRunner;
			modelTransform.position = position;
			p_objectModelReference = new PLObjRef(modelTransform.position, modelTransform.rotation, modelTransform.localScale);
			// LoadAsset must come first, because userdata resolves sticker, dirt and scratch names
			// against the lists it fills, and default sets take their first entries.
			LoadAsset();
			p_listUserdata = LoadUserdata();
			object firstUserdata = p_listUserdata[0];
			if (!(firstUserdata is PLUserdata))
			{
				firstUserdata = RuntimeServices.Coerce(firstUserdata, typeof(PLUserdata));
			}
			p_selectedUserdata = (PLUserdata)firstUserdata;
			// Runs over indices 2, 1, 0. Each set is applied and thumbnailed, and the model is
			// left showing set 0, which matches p_selectedUserdata. At least three entries are
			// needed, which the default path gives with s_countOfUserdata of 3.
			for (int index = 2; index >= 0; index--)
			{
				object item = p_listUserdata[index];
				if (!(item is PLUserdata))
				{
					item = RuntimeServices.Coerce(item, typeof(PLUserdata));
				}
				PLUserdata userdata = (PLUserdata)item;
				ApplyUserdata(userdata);
				p_sceneShowroom.MakeThumbnail(userdata);
			}
			result = 1;
		}
		return result != 0;
	}
	
	/// <summary>
	/// Writes the assembly file while the workbench is active and the userdata file while the
	/// showroom is active; any other scene writes nothing.
	/// </summary>
	public virtual void SaveData(bool updateRunnermap)
	{
		if (p_mainFrm.p_scene == p_sceneWorkbench)
		{
			SaveAssemble(updateRunnermap);
		}
		else if (p_mainFrm.p_scene == p_sceneShowroom)
		{
			SaveUserdata();
		}
	}
	
	/// <summary>
	/// Removes the saved assembly at the same path SaveAssemble and LoadAssembleData use.
	/// File.Delete does nothing for a missing file, and any other failure is swallowed.
	/// </summary>
	public virtual void DeleteAssemble()
	{
		string path = null;
		if (Application.isEditor)
		{
			path = RuntimeServices.op_Addition(p_name, "_Assemble.xml");
		}
		else
		{
			path = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/"), p_name), "_Assemble.xml");
		}
		try
		{
			File.Delete(path);
		}
		catch (Exception)
		{
		}
	}
	
	/// <summary>
	/// Writes every parts with progress to "&lt;name&gt;_Assemble.xml", replacing the old file. The
	/// layout is a Content root with one Parts element per parts (Name, Status, Parent, then
	/// PartsPosition/PartsRotate/PartsScale) followed by its Factor children, which is the shape
	/// LoadAssembleData reads back.
	/// </summary>
	public virtual void SaveAssemble(bool updateRunnermap)
	{
		if (p_sceneWorkbench == null)
		{
			return;
		}
		string filename = null;
		Array partList = null;
		string parentName = null;
		if (Application.isEditor)
		{
			filename = RuntimeServices.op_Addition(p_name, "_Assemble.xml");
		}
		else
		{
			filename = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/"), p_name), "_Assemble.xml");
		}
		// A null encoding makes XmlTextWriter emit UTF-8.
		XmlTextWriter xmlTextWriter = new XmlTextWriter(filename, null);
		xmlTextWriter.Formatting = Formatting.Indented;
		xmlTextWriter.Indentation = 4;
		xmlTextWriter.WriteStartDocument();
		xmlTextWriter.WriteStartElement("Content");
		for (int i = 0; i < p_listParts.length; i++)
		{
			object item = p_listParts[i];
			if (!(item is PLParts))
			{
				item = RuntimeServices.Coerce(item, typeof(PLParts));
			}
			PLParts parts = (PLParts)item;
			PLPart assembledPart = parts.assembledPart;
			Transform transform = assembledPart.@object.transform;
			PLSlot slot = parts.slot;
			// A parts is skipped when it is not complete, has no slot with a shape and factors,
			// and its assembledPart has no runner object, so nothing of it has been placed yet.
			if (!parts.complete && (RuntimeServices.EqualityOperator(slot, null) || slot.shape == null || slot.countOfFactor == 0) && (RuntimeServices.EqualityOperator(assembledPart.runner, null) || assembledPart.runner.@object == null))
			{
				continue;
			}
			bool viewSlot = false;
			// True only for the selected parts while the workbench shows its slot view; its
			// transforms are then written in slot coordinates.
			if (p_mainFrm.p_scene == p_mainFrm.p_sceneWorkbench && (p_sceneWorkbench.p_status & PL_WORKBENCHSTATUS.VIEWSLOT) != 0 && RuntimeServices.EqualityOperator(p_selectedParts, parts))
			{
				viewSlot = true;
			}
			xmlTextWriter.WriteStartElement("Parts");
			xmlTextWriter.WriteAttributeString("Name", parts.id);
			string status;
			// "Complete" wins over the slot state, then "Interim" for an interim slot, otherwise
			// "Progress"; LoadAssembleData maps the three back.
			if (parts.complete)
			{
				status = "Complete";
			}
			else if (!RuntimeServices.EqualityOperator(slot, null) && slot.interim)
			{
				status = "Interim";
			}
			else
			{
				status = "Progress";
			}
			xmlTextWriter.WriteAttributeString("Status", status);
			if (transform.parent != null)
			{
				parentName = transform.parent.name;
				// A parent named "Tray…" longer than four characters gets "#" plus the two-digit
				// index of this parts in its runner's listParts, e.g. "Tray1#03" for index 3. If
				// the parts is not found, j ends equal to the list length.
				if (Extensions.get_length(parentName) > 4 && parentName.Substring(0, 4) == "Tray")
				{
					Array listParts = assembledPart.runner.listParts;
					int j;
					for (j = 0; j < listParts.length && !RuntimeServices.EqualityOperator(listParts[j], parts); j++)
					{
					}
					parentName = RuntimeServices.op_Addition(parentName, RuntimeServices.op_Addition("#", j.ToString("d2")));
				}
			}
			else if (!RuntimeServices.EqualityOperator(slot, null))
			{
				// Without a transform parent the slot name is stored; LoadAssembleData reads the
				// slot index from characters 5–6 of this value.
				parentName = slot.name;
			}
			xmlTextWriter.WriteAttributeString("Parent", parentName);
			if (viewSlot)
			{
				// In slot view the stored position is converted by ConvertWorldToSlot, the
				// rotation is the world rotation, and the scale is fixed at 0.15 instead of the
				// on-screen values.
				WriteTransform(xmlTextWriter, true, slot.ConvertWorldToSlot(transform.localPosition), transform.rotation, Vector3.one * 0.15f);
			}
			else
			{
				WriteTransform(xmlTextWriter, true, transform.localPosition, transform.localRotation, transform.localScale);
			}
			// For an interim slot, all of the slot's parts are written as unassembled. Otherwise
			// the assembled factors, filtered by IsAssembledPart, are written with "Yes" and then
			// the unassembled list with "No".
			if (!RuntimeServices.EqualityOperator(slot, null) && slot.interim)
			{
				partList = parts.slot.listPart;
				for (int k = 0; k < partList.length; k++)
				{
					object part = partList[k];
					if (!(part is PLPart))
					{
						part = RuntimeServices.Coerce(part, typeof(PLPart));
					}
					WriteFactor(xmlTextWriter, (PLPart)part, "No", null);
				}
			}
			else
			{
				partList = parts.listPart;
				for (int l = 0; l < partList.length; l++)
				{
					object part = partList[l];
					if (!(part is PLPart))
					{
						part = RuntimeServices.Coerce(part, typeof(PLPart));
					}
					if (!p_sceneWorkbench.IsAssembledPart(parts, (PLPart)part))
					{
						continue;
					}
					WriteFactor(xmlTextWriter, (PLPart)part, "Yes", null);
				}
				// Only in slot view are the unassembled factors also converted to slot
				// coordinates.
				PLParts slotParts = null;
				if (viewSlot)
				{
					slotParts = parts;
				}
				partList = parts.unassembledListPart;
				for (int m = 0; m < partList.length; m++)
				{
					object part = partList[m];
					if (!(part is PLPart))
					{
						part = RuntimeServices.Coerce(part, typeof(PLPart));
					}
					WriteFactor(xmlTextWriter, (PLPart)part, "No", slotParts);
				}
			}
			xmlTextWriter.WriteEndElement();
		}
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndDocument();
		xmlTextWriter.Close();
	}
	
	/// <summary>
	/// Writes one Factor element. Parent is the transform parent's name, or "Slot" at the scene
	/// root; LoadAssembleData hangs any parent name that is not a part of this parts on the slot
	/// shape. A non-null parts switches to slot coordinates, world rotation and a 0.15 scale, the
	/// same as SaveAssemble's slot-view branch.
	/// </summary>
	public virtual void WriteFactor(XmlTextWriter writer, PLPart part, string assembled, PLParts parts)
	{
		Vector3 localPosition = default(Vector3);
		Quaternion localRotation = default(Quaternion);
		Vector3 localScale = default(Vector3);
		Transform transform = part.@object.transform;
		string parentName = "Slot";
		if (transform.parent)
		{
			parentName = transform.parent.name;
		}
		writer.WriteStartElement("Factor");
		writer.WriteAttributeString("Name", transform.name);
		writer.WriteAttributeString("Assembled", assembled);
		writer.WriteAttributeString("Parent", parentName);
		if (!RuntimeServices.EqualityOperator(parts, null))
		{
			localPosition = parts.slot.ConvertWorldToSlot(transform.position);
			localRotation = transform.rotation;
			localScale = Vector3.one * 0.15f;
		}
		else
		{
			localPosition = transform.localPosition;
			localRotation = transform.localRotation;
			localScale = transform.localScale;
		}
		WriteTransform(writer, false, localPosition, localRotation, localScale);
		writer.WriteEndElement();
	}
	
	/// <summary>
	/// Writes three child elements. isParts selects the "Parts"-prefixed names, which
	/// LoadAssembleData applies to the parts' assembled object; the plain names go to the current
	/// factor. Values use "f4", so 1.23456 is written as "1.2346", and the rotation is stored as
	/// raw quaternion x, y, z, w.
	/// </summary>
	public virtual void WriteTransform(XmlTextWriter writer, bool isParts, Vector3 pos, Quaternion rot, Vector3 scl)
	{
		string positionName = null;
		string rotateName = null;
		string scaleName = null;
		if (isParts)
		{
			positionName = "PartsPosition";
			rotateName = "PartsRotate";
			scaleName = "PartsScale";
		}
		else
		{
			positionName = "Position";
			rotateName = "Rotate";
			scaleName = "Scale";
		}
		writer.WriteStartElement(positionName);
		writer.WriteAttributeString("x", pos.x.ToString("f4"));
		writer.WriteAttributeString("y", pos.y.ToString("f4"));
		writer.WriteAttributeString("z", pos.z.ToString("f4"));
		writer.WriteEndElement();
		writer.WriteStartElement(rotateName);
		writer.WriteAttributeString("x", rot.x.ToString("f4"));
		writer.WriteAttributeString("y", rot.y.ToString("f4"));
		writer.WriteAttributeString("z", rot.z.ToString("f4"));
		writer.WriteAttributeString("w", rot.w.ToString("f4"));
		writer.WriteEndElement();
		writer.WriteStartElement(scaleName);
		writer.WriteAttributeString("x", scl.x.ToString("f4"));
		writer.WriteAttributeString("y", scl.y.ToString("f4"));
		writer.WriteAttributeString("z", scl.z.ToString("f4"));
		writer.WriteEndElement();
	}
	
	public virtual void LoadAssembleData(bool reset)
	{
		PLParts parts = null;
		// p_listSlot is always recreated, and every parts' lists are reset to all listPart entries
		// unassembled. With reset, or without a save file, this is the final state.
		p_listSlot = new Array();
		int i = 0;
		for (; i < p_listParts.length; i++)
		{
			object item = p_listParts[i];
			if (!(item is PLParts))
			{
				item = RuntimeServices.Coerce(item, typeof(PLParts));
			}
			PLParts current = (PLParts)item;
			current.assembledListPart.Clear();
			current.unassembledListPart.Clear();
			Array partList = current.listPart;
			for (int j = 0; j < partList.length; j++)
			{
				current.unassembledListPart.Push(partList[j]);
			}
		}
		if (reset)
		{
			return;
		}
		string filename = null;
		if (Application.isEditor)
		{
			filename = RuntimeServices.op_Addition(p_name, "_Assemble.xml");
		}
		else
		{
			filename = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/"), p_name), "_Assemble.xml");
		}
		// A missing file leaves the reset state with no slots.
		if (File.Exists(filename))
		{
			PLParts parentParts = null;
			bool interim = default(bool);
			string status = null;
			PLPart part = null;
			PLSlot slot = null;
			string parentName = null;
			XmlTextReader xmlTextReader = new XmlTextReader(filename);
			xmlTextReader.XmlResolver = null;
			try
			{
				// The first Read is guarded on its own: if the file cannot even start parsing, it
				// is closed, deleted and the reset state kept.
				xmlTextReader.Read();
			}
			catch (Exception)
			{
				xmlTextReader.Close();
				File.Delete(filename);
				return;
			}
			try
			{
				while (xmlTextReader.Read())
				{
					XmlNodeType nodeType = xmlTextReader.NodeType;
					if (nodeType == XmlNodeType.Element)
					{
						if (xmlTextReader.Name == "Content")
						{
							continue;
						}
						if (xmlTextReader.Name == "Parts")
						{
							// A Parts element switches the current parts and points `part` at its
							// assembled part, so the PartsPosition/PartsRotate/PartsScale elements
							// that follow move that object. An unknown name leaves parts null, and
							// the next access throws into the recovery path.
							parts = FindPartsByName(xmlTextReader.GetAttribute("Name"));
							part = parts.assembledPart;
							status = xmlTextReader.GetAttribute("Status");
							// Outside interim, the unassembled list is emptied because the Factor
							// entries refill both lists; an interim parts keeps its full
							// unassembled list and puts its factors into the slot.
							if (status == "Interim")
							{
								interim = true;
							}
							else
							{
								interim = false;
								if (status == "Complete")
								{
									parts.complete = true;
								}
								else
								{
									parts.complete = false;
								}
								parts.unassembledListPart.Clear();
							}
							parentName = xmlTextReader.GetAttribute("Parent");
							slot = null;
							// A complete parts hangs under its parent parts' assembled object.
							// Otherwise a new slot is built with its index from characters 5–6 of
							// the parent name, e.g. "02" gives slot 2. An interim slot gets its
							// parts now, and a plain slot gets them at the end of the Parts
							// element.
							if (parts.complete)
							{
								parentParts = FindPartsByName(parentName);
								if (!RuntimeServices.EqualityOperator(parentParts, null))
								{
									part.@object.transform.parent = parentParts.assembledPart.@object.transform;
								}
							}
							else
							{
								int index = UnityBuiltins.parseInt(parentName.Substring(5, 2));
								if (interim)
								{
									slot = new PLSlot(parts, index, true, false, p_mainFrm);
								}
								else
								{
									slot = new PLSlot(null, index, false, false, p_mainFrm);
								}
								part.@object.transform.parent = slot.shape.transform;
							}
						}
						else if (xmlTextReader.Name == "PartsPosition")
						{
							part.@object.transform.localPosition = GetPosition(xmlTextReader);
						}
						else if (xmlTextReader.Name == "PartsRotate")
						{
							part.@object.transform.localRotation = GetRotation(xmlTextReader);
						}
						else if (xmlTextReader.Name == "PartsScale")
						{
							part.@object.transform.localScale = GetScale(xmlTextReader);
						}
						else
						{
							// Plain Position/Rotate/Scale apply to `part`, which a Factor element
							// has just reassigned, so each factor's transform elements must follow
							// its Factor element.
							if (!(xmlTextReader.Name == "Factor"))
							{
								if (xmlTextReader.Name == "Position")
								{
									part.@object.transform.localPosition = GetPosition(xmlTextReader);
								}
								else if (xmlTextReader.Name == "Rotate")
								{
									part.@object.transform.localRotation = GetRotation(xmlTextReader);
								}
								else if (xmlTextReader.Name == "Scale")
								{
									part.@object.transform.localScale = GetScale(xmlTextReader);
								}
								continue;
							}
							// FindPartByName returns null for a name outside this parts; the
							// following dereference then throws into the recovery path.
							part = FindPartByName(parts, xmlTextReader.GetAttribute("Name"));
							if (interim)
							{
								slot.Add(part, true, true);
								continue;
							}
							if (xmlTextReader.GetAttribute("Assembled") == "Yes")
							{
								parts.assembledListPart.Push(part);
							}
							else
							{
								parts.unassembledListPart.Push(part);
							}
							Transform transform = part.@object.transform;
							// A Parent that is not a part of this parts, such as "Slot", attaches
							// the factor to the slot shape; slot is only set for parts that are
							// not complete.
							PLPart parentPart = FindPartByName(parts, xmlTextReader.GetAttribute("Parent"));
							if (RuntimeServices.EqualityOperator(parentPart, null))
							{
								transform.parent = slot.shape.transform;
							}
							else
							{
								transform.parent = parentPart.@object.transform;
							}
						}
					}
					else if (nodeType == XmlNodeType.EndElement && xmlTextReader.Name == "Parts" && !RuntimeServices.EqualityOperator(slot, null))
					{
						if (RuntimeServices.EqualityOperator(slot.parts, null))
						{
							slot.SetParts(parts);
						}
						p_listSlot.Push(slot);
					}
				}
				xmlTextReader.Close();
			}
			catch (Exception)
			{
				xmlTextReader.Close();
				File.Delete(filename);
				LoadAssembleData(true);
				return;
			}
			// Compacts the slot order. For k from 0 to 99, the first slot whose index equals k is
			// appended. If its new position differs, it is renumbered with SetIndex and moved to
			// the x of its posDefault. Example: indices 1 and 4 become 0 and 1. A slot with index
			// 100 or more, or a second slot with the same index, is not put back.
			Array slots = new Array();
			i = 0;
			for (; i < p_listSlot.length; i++)
			{
				slots.Push(p_listSlot[i]);
			}
			p_listSlot.Clear();
			for (int k = 0; k < 100; k++)
			{
				for (i = 0; i < slots.length; i++)
				{
					object item = slots[i];
					if (!(item is PLSlot))
					{
						item = RuntimeServices.Coerce(item, typeof(PLSlot));
					}
					PLSlot candidate = (PLSlot)item;
					if (k == candidate.index)
					{
						if (k != p_listSlot.length)
						{
							candidate.SetIndex(p_listSlot.length);
							Vector3 position = candidate.shape.transform.localPosition;
							position.x = candidate.posDefault.x;
							candidate.shape.transform.localPosition = position;
						}
						p_listSlot.Push(candidate);
						break;
					}
				}
			}
			slots.Clear();
			// Attach points of complete parts are registered only after every parts is reparented,
			// because FindPartBySource walks the final hierarchy.
			i = 0;
			while (i < p_listParts.length)
			{
				object item = p_listParts[i];
				if (!(item is PLParts))
				{
					item = RuntimeServices.Coerce(item, typeof(PLParts));
				}
				PLParts completeParts = (PLParts)item;
				if (!completeParts.complete)
				{
					i++;
					continue;
				}
				RegistAttachPoint(completeParts);
				i++;
			}
		}
	}
	
	/// <summary>
	/// Reads the x, y, z and w attributes into a quaternion as stored, without normalising.
	/// </summary>
	public virtual Quaternion GetRotation(XmlTextReader reader)
	{
		Quaternion quaternion = default(Quaternion);
		quaternion.x = UnityBuiltins.parseFloat(reader.GetAttribute("x"));
		quaternion.y = UnityBuiltins.parseFloat(reader.GetAttribute("y"));
		quaternion.z = UnityBuiltins.parseFloat(reader.GetAttribute("z"));
		quaternion.w = UnityBuiltins.parseFloat(reader.GetAttribute("w"));
		return quaternion;
	}
	
	/// <summary>
	/// Scale elements share the x, y, z attribute layout of positions.
	/// </summary>
	public virtual Vector3 GetScale(XmlTextReader reader)
	{
		return GetPosition(reader);
	}
	
	public virtual Vector3 GetPosition(XmlTextReader reader)
	{
		Vector3 result = default(Vector3);
		result.x = UnityBuiltins.parseFloat(reader.GetAttribute("x"));
		result.y = UnityBuiltins.parseFloat(reader.GetAttribute("y"));
		result.z = UnityBuiltins.parseFloat(reader.GetAttribute("z"));
		return result;
	}
	
	/// <summary>
	/// Gathers on parts.assembledPart the attach points that connect to something outside this
	/// parts. A sub-assembly is handled first by recursion, so its assembledPart lists are filled
	/// before they are read. For each point, FindPartBySource finds the owner of the counterpart.
	/// If ExistPartInParts says that owner is outside, the point and its counterpart are added,
	/// each list deduplicated on its own, so repeated calls add nothing new.
	/// </summary>
	public virtual void RegistAttachPoint(PLParts parts)
	{
		Array partList = parts.listPart;
		PLPart assembledPart = parts.assembledPart;
		for (int i = 0; i < partList.length; i++)
		{
			object item = partList[i];
			if (!(item is PLPart))
			{
				item = RuntimeServices.Coerce(item, typeof(PLPart));
			}
			PLPart part = (PLPart)item;
			if (!IsBasicPart(part))
			{
				PLParts subParts = FindPartsByName(part.id);
				RegistAttachPoint(subParts);
			}
			for (int j = 0; j < part.pointsAttached.length; j++)
			{
				object pointItem = part.pointsAttached[j];
				if (!(pointItem is GameObject))
				{
					pointItem = RuntimeServices.Coerce(pointItem, typeof(GameObject));
				}
				GameObject point = (GameObject)pointItem;
				object counterItem = part.counterPointsAttached[j];
				if (!(counterItem is GameObject))
				{
					counterItem = RuntimeServices.Coerce(counterItem, typeof(GameObject));
				}
				GameObject srcPoint = (GameObject)counterItem;
				PLPart sourcePart = FindPartBySource(srcPoint);
				if (!p_sceneWorkbench.ExistPartInParts(sourcePart, parts))
				{
					AddUniqueObject(assembledPart.pointsAttached, point);
					AddUniqueObject(assembledPart.counterPointsAttached, srcPoint);
				}
			}
		}
	}
	
	/// <summary>
	/// Scans p_listParts in order, and each listPart in order. It returns the first part whose
	/// object is srcPoint itself or one of its ancestors, or null when none is.
	/// </summary>
	public virtual PLPart FindPartBySource(GameObject srcPoint)
	{
		for (int i = 0; i < p_listParts.length; i++)
		{
			object item = p_listParts[i];
			if (!(item is PLParts))
			{
				item = RuntimeServices.Coerce(item, typeof(PLParts));
			}
			PLParts parts = (PLParts)item;
			Array partList = parts.listPart;
			for (int j = 0; j < partList.length; j++)
			{
				object partItem = partList[j];
				if (!(partItem is PLPart))
				{
					partItem = RuntimeServices.Coerce(partItem, typeof(PLPart));
				}
				PLPart part = (PLPart)partItem;
				Transform partTransform = part.@object.transform;
				for (Transform transform = srcPoint.transform; transform != null; transform = transform.transform.parent)
				{
					if (transform == partTransform)
					{
						return part;
					}
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Linear scan with Unity object equality; the object is appended only if no entry matches.
	/// </summary>
	public virtual void AddUniqueObject(Array list, GameObject @object)
	{
		for (int i = 0; i < list.length; i++)
		{
			object item = list[i];
			if (!(item is GameObject))
			{
				item = RuntimeServices.Coerce(item, typeof(GameObject));
			}
			GameObject existing = (GameObject)item;
			if (existing == @object)
			{
				return;
			}
		}
		list.Push(@object);
	}
	
	/// <summary>
	/// A basic part is one whose id has exactly seven characters; any other id in a listPart is
	/// treated as the id of a PLParts.
	/// </summary>
	public virtual bool IsBasicPart(PLPart part)
	{
		return part.id.Length == 7;
	}
	
	/// <summary>
	/// Returns the first parts with an equal id, or null when none matches.
	/// </summary>
	public virtual PLParts FindPartsByName(string name)
	{
		PLParts result = null;
		for (int i = 0; i < p_listParts.length; i++)
		{
			object item = p_listParts[i];
			if (!(item is PLParts))
			{
				item = RuntimeServices.Coerce(item, typeof(PLParts));
			}
			PLParts parts = (PLParts)item;
			if (parts.id == name)
			{
				result = parts;
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Searches the direct listPart first, then the parts' own assembledPart, and otherwise returns
	/// null. LoadAssembleData relies on that null to send factors with an unknown parent to the
	/// slot.
	/// </summary>
	public virtual PLPart FindPartByName(PLParts parts, string name)
	{
		PLPart part = null;
		Array partList = parts.listPart;
		for (int i = 0; i < partList.length; i++)
		{
			object item = partList[i];
			if (!(item is PLPart))
			{
				item = RuntimeServices.Coerce(item, typeof(PLPart));
			}
			part = (PLPart)item;
			if (part.id == name)
			{
				return part;
			}
		}
		part = parts.assembledPart;
		return (!(part.id == name)) ? null : part;
	}
	
	/// <summary>
	/// Releases the workbench objects: slots, then parts, then runners, then the master object, and
	/// clears every selection. With no master it returns at once, so a second call does nothing.
	/// Once a master exists, the three lists must be non-null, as LoadAssembles leaves them.
	/// </summary>
	public virtual void Drop()
	{
		if (p_objectMaster == null)
		{
			return;
		}
		for (int i = 0; i < p_listSlot.length; i++)
		{
			object item = p_listSlot[i];
			if (!(item is PLSlot))
			{
				item = RuntimeServices.Coerce(item, typeof(PLSlot));
			}
			PLSlot slot = (PLSlot)item;
			slot.Destroy(true);
		}
		p_listSlot.Clear();
		p_listSlot = null;
		for (int j = 0; j < p_listParts.length; j++)
		{
			object item = p_listParts[j];
			if (!(item is PLParts))
			{
				item = RuntimeServices.Coerce(item, typeof(PLParts));
			}
			PLParts parts = (PLParts)item;
			parts.Destroy();
		}
		p_listParts.Clear();
		p_listParts = null;
		for (int k = 0; k < p_listRunner.length; k++)
		{
			object item = p_listRunner[k];
			if (!(item is PLRunner))
			{
				item = RuntimeServices.Coerce(item, typeof(PLRunner));
			}
			PLRunner runner = (PLRunner)item;
			runner.Destroy(true);
		}
		p_listRunner.Clear();
		p_listRunner = null;
		Object.DestroyImmediate(p_objectMaster);
		p_objectMaster = null;
		p_selectedRunner = null;
		p_selectedParts = null;
		p_detachedPart = null;
		p_selectedPart = null;
		p_selectedLink = null;
		// p_texSlotDim is expected to be set whenever p_texSlot is, since LoadAssembles loads
		// both.
		if (p_texSlot != null)
		{
			p_texSlot[0] = null;
			p_texSlot[1] = null;
			p_texSlot[2] = null;
			p_texSlot[3] = null;
			p_texSlot = null;
			p_texSlotMask = null;
			p_texSlotDim[0] = null;
			p_texSlotDim[1] = null;
			p_texSlotDim = null;
		}
	}
	
	/// <summary>
	/// Characters 1–2 of the name give the one-based runner number. Null is returned when that
	/// number exceeds the runner count, when the runner has no object, or when it has no child of
	/// that name.
	/// </summary>
	public virtual GameObject FindPartObjectByName(string name)
	{
		int index = UnityBuiltins.parseInt(name.Substring(1, 2)) - 1;
		GameObject result;
		if (index >= p_listRunner.length)
		{
			result = null;
		}
		else
		{
			object item = p_listRunner[index];
			if (!(item is PLRunner))
			{
				item = RuntimeServices.Coerce(item, typeof(PLRunner));
			}
			PLRunner runner = (PLRunner)item;
			if (!runner.@object)
			{
				result = null;
			}
			else
			{
				Transform runnerTransform = runner.@object.transform;
				// Transform.Find with a plain name matches only direct children of the runner
				// object.
				Transform found = runnerTransform.Find(name);
				result = ((!found) ? null : found.gameObject);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Instantiates the item's "runners" prefab at (0, −0.2, s_depthRunner) with x and y rotations
	/// of 90 and 180, then lets each runner in p_listRunner set itself up against it.
	/// </summary>
	public virtual void LoadObjectRunner()
	{
		p_objectMaster = (GameObject)Object.Instantiate((GameObject)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Contents/", p_name), "/runners"), typeof(GameObject)));
		p_objectMaster.name = "runners";
		p_objectMaster.transform.position = new Vector3(0f, -0.2f, 0f);
		Vector3 angles = p_objectMaster.transform.localEulerAngles;
		angles.x = 90f;
		p_objectMaster.transform.localEulerAngles = angles;
		angles = p_objectMaster.transform.localEulerAngles;
		angles.y = 180f;
		p_objectMaster.transform.localEulerAngles = angles;
		Vector3 position = p_objectMaster.transform.position;
		position.z = PLScene.s_depthRunner;
		p_objectMaster.transform.position = position;
		// One generated material is shared by the whole hierarchy; the item's "normal" texture
		// becomes its bump map only when s_enableHighPerformance is set.
		Material material = p_mainFrm.GenerateRunnerMaterial();
		if (MainFrm.s_enableHighPerformance)
		{
			Texture2D texture = (Texture2D)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Contents/", p_name), "/normal"), typeof(Texture2D));
			material.SetTexture("_BumpMap", texture);
		}
		p_mainFrm.SetMaterialRecursively(p_objectMaster, material);
		for (int i = 0; i < p_listRunner.length; i++)
		{
			object item = p_listRunner[i];
			if (!(item is PLRunner))
			{
				item = RuntimeServices.Coerce(item, typeof(PLRunner));
			}
			PLRunner runner = (PLRunner)item;
			// Runners are set up only after the master object exists, because AnalysisRunner then
			// reads their objects.
			runner.Set(false);
			p_listRunner[i] = runner;
		}
	}
	
	/// <summary>
	/// Reverses LoadModeling: destroys the model and drops every asset, the material data and the
	/// userdata sets. All lists must be non-null, which holds only after LoadModeling has built the
	/// model.
	/// </summary>
	public virtual void DestroyObjectModel()
	{
		Object.DestroyImmediate(p_objectModel);
		p_objectModel = null;
		p_objectModelReference = null;
		p_listModelevent.Clear();
		p_listModelevent = null;
		for (int i = 0; i < p_listDirt.length; i++)
		{
			object item = p_listDirt[i];
			if (!(item is PLAsset))
			{
				item = RuntimeServices.Coerce(item, typeof(PLAsset));
			}
			PLAsset asset = (PLAsset)item;
			asset.Drop();
		}
		p_listDirt.Clear();
		p_listDirt = null;
		for (int j = 0; j < p_listScratch.length; j++)
		{
			object item = p_listScratch[j];
			if (!(item is PLAsset))
			{
				item = RuntimeServices.Coerce(item, typeof(PLAsset));
			}
			PLAsset asset = (PLAsset)item;
			asset.Drop();
		}
		p_listScratch.Clear();
		p_listScratch = null;
		for (int k = 0; k < p_listSticker.length; k++)
		{
			object item = p_listSticker[k];
			if (!(item is PLAsset))
			{
				item = RuntimeServices.Coerce(item, typeof(PLAsset));
			}
			PLAsset asset = (PLAsset)item;
			asset.Drop();
		}
		p_listSticker.Clear();
		p_listSticker = null;
		p_sceneShowroom.DestroyMaterialData();
		for (int l = 0; l < p_listUserdata.length; l++)
		{
			object item = p_listUserdata[l];
			if (!(item is PLUserdata))
			{
				item = RuntimeServices.Coerce(item, typeof(PLUserdata));
			}
			PLUserdata userdata = (PLUserdata)item;
			userdata.Drop();
		}
		p_listUserdata.Clear();
		p_listUserdata = null;
	}
	
	/// <summary>
	/// Applies each factor's material to its mesh, then hands the whole set to the showroom for its
	/// sticker, dirt and scratch.
	/// </summary>
	public virtual void ApplyUserdata(PLUserdata userData)
	{
		Array factors = userData.listFactor;
		for (int i = 0; i < factors.length; i++)
		{
			object item = factors[i];
			if (!(item is PLMeshMaterialFactor))
			{
				item = RuntimeServices.Coerce(item, typeof(PLMeshMaterialFactor));
			}
			SetMaterial((PLMeshMaterialFactor)item);
		}
		p_sceneShowroom.SetAsset(userData);
	}
	
	/// <summary>
	/// Fills one userdata set from the item's SampleReference asset. An empty factor list is built
	/// from the Mesh elements in file order. An existing one is overwritten by position through
	/// factorIndex, so the file's Mesh order must match the list.
	/// </summary>
	public virtual void SetUserdata(PLUserdata userData, bool applySample)
	{
		Array factors = userData.listFactor;
		bool createFactors = false;
		if (factors.length == 0)
		{
			createFactors = true;
		}
		int factorIndex = 0;
		TextAsset textAsset = (TextAsset)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Contents/", p_name), "/SampleReference"));
		StringReader input = new StringReader(textAsset.text);
		XmlTextReader xmlTextReader = new XmlTextReader(input);
		xmlTextReader.XmlResolver = null;
		xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
		while (xmlTextReader.Read())
		{
			XmlNodeType nodeType = xmlTextReader.NodeType;
			if (nodeType == XmlNodeType.Element)
			{
				if (xmlTextReader.Name == "Sticker")
				{
					// Without the sample, each asset slot takes the first entry of its list, so
					// LoadAsset must have filled the lists with at least one entry.
					if (!applySample)
					{
						object item = p_listSticker[0];
						if (!(item is PLAsset))
						{
							item = RuntimeServices.Coerce(item, typeof(PLAsset));
						}
						userData.sticker = (PLAsset)item;
					}
					else
					{
						userData.sticker = FindAssetByName(PL_ATTRIBTAB.STICKER, xmlTextReader.ReadString());
					}
				}
				else if (xmlTextReader.Name == "Dirt")
				{
					if (!applySample)
					{
						object item = p_listDirt[0];
						if (!(item is PLAsset))
						{
							item = RuntimeServices.Coerce(item, typeof(PLAsset));
						}
						userData.dirt = (PLAsset)item;
					}
					else
					{
						userData.dirt = FindAssetByName(PL_ATTRIBTAB.DIRT, xmlTextReader.ReadString());
					}
				}
				else if (xmlTextReader.Name == "Scratch")
				{
					if (!applySample)
					{
						object item = p_listScratch[0];
						if (!(item is PLAsset))
						{
							item = RuntimeServices.Coerce(item, typeof(PLAsset));
						}
						userData.scratch = (PLAsset)item;
					}
					else
					{
						userData.scratch = FindAssetByName(PL_ATTRIBTAB.SCRATCH, xmlTextReader.ReadString());
					}
				}
				else
				{
					if (!(xmlTextReader.Name == "Mesh"))
					{
						continue;
					}
					string meshName = xmlTextReader.GetAttribute("Name");
					GameObject mesh = p_mainFrm.FindObjectByName(p_objectModel, meshName);
					// Without the sample, every mesh gets the showroom's first material; with it,
					// the material comes from the Material_Id attribute.
					if (!applySample)
					{
						object materialItem = p_sceneShowroom.p_listMaterial[0];
						if (!(materialItem is PLMaterial))
						{
							materialItem = RuntimeServices.Coerce(materialItem, typeof(PLMaterial));
						}
						PLMaterial material = (PLMaterial)materialItem;
						if (createFactors)
						{
							factors.Push(new PLMeshMaterialFactor(material, mesh));
						}
						else
						{
							object factorItem = factors[factorIndex++];
							if (!(factorItem is PLMeshMaterialFactor))
							{
								factorItem = RuntimeServices.Coerce(factorItem, typeof(PLMeshMaterialFactor));
							}
							PLMeshMaterialFactor existing = (PLMeshMaterialFactor)factorItem;
							existing.Copy(material);
						}
					}
					else
					{
						string materialId = xmlTextReader.GetAttribute("Material_Id");
						PLMaterial sampleMaterial = p_sceneShowroom.FindMaterialByID(materialId);
						PLMeshMaterialFactor sampleFactor = new PLMeshMaterialFactor(sampleMaterial, mesh);
						if (createFactors)
						{
							factors.Push(sampleFactor);
							continue;
						}
						object factorItem = factors[factorIndex++];
						if (!(factorItem is PLMeshMaterialFactor))
						{
							factorItem = RuntimeServices.Coerce(factorItem, typeof(PLMeshMaterialFactor));
						}
						PLMeshMaterialFactor existing = (PLMeshMaterialFactor)factorItem;
						existing.Copy(sampleFactor);
					}
				}
			}
		}
		xmlTextReader.Close();
	}
	
	/// <summary>
	/// Builds s_countOfUserdata sets; only set 0 may use the sample values, and the rest always
	/// start from defaults.
	/// </summary>
	public virtual Array CreateUserdata(bool applySample)
	{
		Array list = new Array();
		for (int i = 0; i < s_countOfUserdata; i++)
		{
			PLUserdata userData = new PLUserdata(i, p_sceneShowroom);
			if (i == 0)
			{
				SetUserdata(userData, applySample);
			}
			else
			{
				SetUserdata(userData, false);
			}
			list.Push(userData);
		}
		return list;
	}
	
	/// <summary>
	/// Reads "&lt;name&gt;_Userdata.xml", or returns CreateUserdata(false) when it does not exist.
	/// Model position, rotation and camera field of view are applied directly while parsing, not
	/// returned.
	/// </summary>
	public virtual Array LoadUserdata()
	{
		Array list = null;
		string fileName = RuntimeServices.op_Addition(p_name, "_Userdata.xml");
		string path = null;
		if (Application.isEditor)
		{
			path = fileName;
		}
		else
		{
			path = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/"), fileName);
		}
		XmlTextReader xmlTextReader = null;
		PLAsset sticker = null;
		PLAsset dirt = null;
		PLAsset scratch = null;
		Transform transform = p_objectModel.transform;
		// A single scratch factor is reused for every Mesh; each closing Mesh pushes a new factor
		// built from it, so a value missing from one Mesh carries over from the previous one.
		PLMeshMaterialFactor factor = new PLMeshMaterialFactor();
		Array factors = null;
		int userdataIndex = default(int);
		if (!File.Exists(path))
		{
			list = CreateUserdata(false);
			return list;
		}
		xmlTextReader = new XmlTextReader(path);
		xmlTextReader.XmlResolver = null;
		try
		{
			factors = null;
			userdataIndex = 0;
			list = new Array();
			xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
			while (xmlTextReader.Read())
			{
				XmlNodeType nodeType = xmlTextReader.NodeType;
				if (nodeType == XmlNodeType.Element)
				{
					if (xmlTextReader.Name == "Mesh_Position")
					{
						transform.position = GetPosition(xmlTextReader);
					}
					else if (xmlTextReader.Name == "Mesh_Rotation")
					{
						transform.rotation = GetRotation(xmlTextReader);
					}
					else if (xmlTextReader.Name == "Camera")
					{
						p_mainFrm.p_camModel.fieldOfView = UnityBuiltins.parseFloat(xmlTextReader.GetAttribute("FOV"));
					}
					else if (xmlTextReader.Name == "Userdata")
					{
						factors = new Array();
					}
					else if (xmlTextReader.Name == "Asset")
					{
						sticker = FindAssetByName(PL_ATTRIBTAB.STICKER, xmlTextReader.GetAttribute("Sticker"));
						dirt = FindAssetByName(PL_ATTRIBTAB.DIRT, xmlTextReader.GetAttribute("Dirt"));
						scratch = FindAssetByName(PL_ATTRIBTAB.SCRATCH, xmlTextReader.GetAttribute("Scratch"));
					}
					else if (xmlTextReader.Name == "Mesh")
					{
						string name = xmlTextReader.GetAttribute("Name");
						factor.mesh = p_mainFrm.FindObjectByName(p_objectModel, name);
					}
					else if (xmlTextReader.Name == "Material")
					{
						factor.name = xmlTextReader.GetAttribute("Desc");
						// Shininess is stored as a whole percentage, so "35" loads as 0.35.
						factor.shiness = UnityBuiltins.parseInt(xmlTextReader.GetAttribute("Shininess")) / 100f;
						string reflection = xmlTextReader.GetAttribute("Reflection");
						// Chrome01 to Chrome04 select environment textures 0 to 3, and any other
						// name selects p_texBlendNone. SaveUserdata writes the texture's own name,
						// so only textures named exactly like that reload as themselves.
						if (reflection == "Chrome01")
						{
							factor.texRefl = p_sceneShowroom.p_texMaterialEnv[0];
						}
						else if (reflection == "Chrome02")
						{
							factor.texRefl = p_sceneShowroom.p_texMaterialEnv[1];
						}
						else if (reflection == "Chrome03")
						{
							factor.texRefl = p_sceneShowroom.p_texMaterialEnv[2];
						}
						else if (reflection == "Chrome04")
						{
							factor.texRefl = p_sceneShowroom.p_texMaterialEnv[3];
						}
						else
						{
							factor.texRefl = p_sceneShowroom.p_texBlendNone;
						}
					}
					else if (xmlTextReader.Name == "Color_main")
					{
						factor.colorMain = p_sceneShowroom.GetColor(xmlTextReader);
					}
					else if (xmlTextReader.Name == "Color_spec")
					{
						factor.colorSpec = p_sceneShowroom.GetColor(xmlTextReader);
					}
					else
					{
						if (!(xmlTextReader.Name == "Color_refl"))
						{
							continue;
						}
						factor.colorRefl = p_sceneShowroom.GetColor(xmlTextReader);
					}
				}
				else if (nodeType == XmlNodeType.EndElement)
				{
					if (xmlTextReader.Name == "Mesh")
					{
						factors.Push(new PLMeshMaterialFactor(factor));
					}
					else if (xmlTextReader.Name == "Userdata")
					{
						// Closing a Userdata element creates the set with the next index and the
						// latest Asset values, which carry over if an element omits Asset.
						list.Push(new PLUserdata(userdataIndex++, sticker, dirt, scratch, factors, p_sceneShowroom));
					}
				}
			}
			xmlTextReader.Close();
		}
		catch (Exception)
		{
			// On any parse error the partial list is discarded, the set index reached is logged,
			// and default sets are built instead.
			list.Clear();
			xmlTextReader.Close();
			print(RuntimeServices.op_Addition("expection=", userdataIndex));
			list = CreateUserdata(false);
		}
		return list;
	}
	
	/// <summary>
	/// Writes the model placement, the camera field of view and every userdata set to
	/// "&lt;name&gt;_Userdata.xml" in the layout LoadUserdata reads. A shortcut image is rendered
	/// first through the showroom.
	/// </summary>
	public virtual void SaveUserdata()
	{
		p_sceneShowroom.MakeShortcut(p_sceneShowroom.p_renderTexture512, PL_MENUEXPORT.INFORMATION);
		Transform transform = p_objectModel.transform;
		Vector3 position = transform.position;
		Quaternion rotation = transform.rotation;
		Camera camera = p_mainFrm.p_camModel;
		string filename = null;
		if (Application.isEditor)
		{
			filename = RuntimeServices.op_Addition(p_name, "_Userdata.xml");
		}
		else
		{
			filename = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Application.persistentDataPath, "/"), p_name), "_Userdata.xml");
		}
		XmlTextWriter xmlTextWriter = new XmlTextWriter(filename, null);
		xmlTextWriter.Formatting = Formatting.Indented;
		xmlTextWriter.Indentation = 4;
		xmlTextWriter.WriteStartDocument();
		xmlTextWriter.WriteStartElement("Data");
		xmlTextWriter.WriteStartElement("Mesh_Position");
		xmlTextWriter.WriteAttributeString("x", position.x.ToString("f4"));
		xmlTextWriter.WriteAttributeString("y", position.y.ToString("f4"));
		xmlTextWriter.WriteAttributeString("z", position.z.ToString("f4"));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement("Mesh_Rotation");
		xmlTextWriter.WriteAttributeString("x", rotation.x.ToString("f4"));
		xmlTextWriter.WriteAttributeString("y", rotation.y.ToString("f4"));
		xmlTextWriter.WriteAttributeString("z", rotation.z.ToString("f4"));
		xmlTextWriter.WriteAttributeString("w", rotation.w.ToString("f4"));
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteStartElement("Camera");
		xmlTextWriter.WriteAttributeString("FOV", camera.fieldOfView.ToString("f4"));
		xmlTextWriter.WriteEndElement();
		for (int i = 0; i < p_listUserdata.length; i++)
		{
			object item = p_listUserdata[i];
			if (!(item is PLUserdata))
			{
				item = RuntimeServices.Coerce(item, typeof(PLUserdata));
			}
			PLUserdata userdata = (PLUserdata)item;
			xmlTextWriter.WriteStartElement("Userdata");
			xmlTextWriter.WriteStartElement("Asset");
			xmlTextWriter.WriteAttributeString("Sticker", userdata.sticker.name);
			xmlTextWriter.WriteAttributeString("Dirt", userdata.dirt.name);
			xmlTextWriter.WriteAttributeString("Scratch", userdata.scratch.name);
			xmlTextWriter.WriteEndElement();
			// MeshList only groups the Mesh elements; LoadUserdata has no case for it and skips
			// it.
			xmlTextWriter.WriteStartElement("MeshList");
			Array listFactor = userdata.listFactor;
			for (int j = 0; j < listFactor.length; j++)
			{
				object factorItem = listFactor[j];
				if (!(factorItem is PLMeshMaterialFactor))
				{
					factorItem = RuntimeServices.Coerce(factorItem, typeof(PLMeshMaterialFactor));
				}
				PLMeshMaterialFactor factor = (PLMeshMaterialFactor)factorItem;
				xmlTextWriter.WriteStartElement("Mesh");
				xmlTextWriter.WriteAttributeString("Name", factor.mesh.name);
				xmlTextWriter.WriteStartElement("Material");
				xmlTextWriter.WriteAttributeString("Desc", factor.name);
				// Shininess goes back to a whole percentage: 0.35 is written as "35".
				xmlTextWriter.WriteAttributeString("Shininess", (factor.shiness * 100f).ToString("f0"));
				xmlTextWriter.WriteAttributeString("Reflection", factor.texRefl.name);
				xmlTextWriter.WriteStartElement("Color_main");
				// Colour channels are scaled to 0–255 and rounded, e.g. 1.0 is written as "255"
				// and 0.2 as "51".
				xmlTextWriter.WriteAttributeString("r", (factor.colorMain.r * 255f).ToString("f0"));
				xmlTextWriter.WriteAttributeString("g", (factor.colorMain.g * 255f).ToString("f0"));
				xmlTextWriter.WriteAttributeString("b", (factor.colorMain.b * 255f).ToString("f0"));
				xmlTextWriter.WriteAttributeString("a", (factor.colorMain.a * 255f).ToString("f0"));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("Color_spec");
				xmlTextWriter.WriteAttributeString("r", (factor.colorSpec.r * 255f).ToString("f0"));
				xmlTextWriter.WriteAttributeString("g", (factor.colorSpec.g * 255f).ToString("f0"));
				xmlTextWriter.WriteAttributeString("b", (factor.colorSpec.b * 255f).ToString("f0"));
				xmlTextWriter.WriteAttributeString("a", (factor.colorSpec.a * 255f).ToString("f0"));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement("Color_refl");
				xmlTextWriter.WriteAttributeString("r", (factor.colorRefl.r * 255f).ToString("f0"));
				xmlTextWriter.WriteAttributeString("g", (factor.colorRefl.g * 255f).ToString("f0"));
				xmlTextWriter.WriteAttributeString("b", (factor.colorRefl.b * 255f).ToString("f0"));
				xmlTextWriter.WriteAttributeString("a", (factor.colorRefl.a * 255f).ToString("f0"));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteEndElement();
			}
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndElement();
		}
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.Close();
	}
	
	/// <summary>
	/// Picks the list for the tab. Null is returned for any other tab and when no asset has that
	/// exact name.
	/// </summary>
	public virtual PLAsset FindAssetByName(PL_ATTRIBTAB attribTab, string name)
	{
		Array list = null;
		if (attribTab == PL_ATTRIBTAB.DIRT)
		{
			list = p_listDirt;
		}
		else if (attribTab == PL_ATTRIBTAB.SCRATCH)
		{
			list = p_listScratch;
		}
		else if (attribTab == PL_ATTRIBTAB.STICKER)
		{
			list = p_listSticker;
		}
		else
		{
			return null;
		}
		for (int i = 0; i < list.length; i++)
		{
			object item = list[i];
			if (!(item is PLAsset))
			{
				item = RuntimeServices.Coerce(item, typeof(PLAsset));
			}
			PLAsset asset = (PLAsset)item;
			if (asset.name == name)
			{
				return asset;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Rebuilds the material of every object in the hierarchy that has a factor. The new material
	/// uses the given shader and the factor's colours and shininess, and keeps the old "_Diffuse"
	/// texture. Objects without a factor are left as they are, but their children are still
	/// visited.
	/// </summary>
	public virtual void SetMaterialRecursively(Shader shader, GameObject mesh)
	{
		PLMeshMaterialFactor factorByMesh = p_sceneShowroom.GetFactorByMesh(mesh);
		if (factorByMesh != null)
		{
			Texture texture = mesh.renderer.material.GetTexture("_Diffuse");
			Material material = new Material(shader);
			material.SetColor("_Color", factorByMesh.colorMain);
			material.SetColor("_SpecColor", factorByMesh.colorSpec);
			material.SetColor("_ReflectColor", factorByMesh.colorRefl);
			material.SetFloat("_Shininess", factorByMesh.shiness);
			material.SetTexture("_EnvMap", factorByMesh.texRefl);
			material.SetTexture("_Diffuse", texture);
			mesh.renderer.material = material;
		}
		Transform child = default(Transform);
		GameObject childObject = default(GameObject);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(mesh.transform);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			child = (Transform)current;
			childObject = child.gameObject;
			// The loop variable is written back before recursing, following the same enumerator
			// pattern used elsewhere in this class.
			UnityRuntimeServices.Update(enumerator, child);
			if (childObject)
			{
				SetMaterialRecursively(shader, childObject);
			}
		}
	}
	
	/// <summary>
	/// Switches the shader by alpha before applying the factor. Alpha below 1 on "Shaders/Model"
	/// moves to "Shaders/Model Transparent", e.g. alpha 0.5. Alpha exactly 1 on the transparent
	/// shader moves back. The diffuse texture is captured before any switch and set again
	/// afterwards.
	/// </summary>
	public virtual void SetMaterial(GameObject mesh, PLMeshMaterialFactor factor)
	{
		Material material = mesh.renderer.material;
		Texture texture = material.GetTexture("_Diffuse");
		Shader shader = null;
		float alpha = factor.colorMain.a;
		if (!(alpha >= 1f) && material.shader.name == "Shaders/Model")
		{
			shader = Shader.Find("Shaders/Model Transparent");
		}
		else if (alpha == 1f && material.shader.name == "Shaders/Model Transparent")
		{
			shader = Shader.Find("Shaders/Model");
		}
		if (shader)
		{
			p_mainFrm.SetMaterialRecursively(mesh, new Material(shader));
		}
		// Read again because the switch above may have replaced the renderer's material.
		material = mesh.renderer.material;
		material.SetColor("_Color", factor.colorMain);
		material.SetColor("_SpecColor", factor.colorSpec);
		material.SetColor("_ReflectColor", factor.colorRefl);
		material.SetFloat("_Shininess", factor.shiness);
		material.SetTexture("_EnvMap", factor.texRefl);
		material.SetTexture("_Diffuse", texture);
	}
	
	public virtual void SetMaterial(PLMeshMaterialFactor factor)
	{
		GameObject mesh = factor.mesh;
		// The renderer's material takes the factor's name before the colours are applied.
		factor.mesh.renderer.material.name = factor.name;
		SetMaterial(mesh, factor);
	}
	
	public virtual void LoadAsset()
	{
		// Material data is created and all four lists reset, so a repeated call starts from empty
		// lists rather than appending.
		p_sceneShowroom.CreateMaterialData();
		p_listModelevent = new Array();
		p_listDirt = new Array();
		p_listScratch = new Array();
		p_listSticker = new Array();
		GameObject attributeFrame = p_sceneShowroom.p_objectAttributeFrame;
		TextAsset textAsset = (TextAsset)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Contents/", p_name), "/AssetReference"));
		StringReader input = new StringReader(textAsset.text);
		XmlTextReader xmlTextReader = new XmlTextReader(input);
		xmlTextReader.XmlResolver = null;
		string assetName = null;
		string iconName = null;
		xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
		while (xmlTextReader.Read())
		{
			XmlNodeType nodeType = xmlTextReader.NodeType;
			if (nodeType == XmlNodeType.Element)
			{
				if (xmlTextReader.Name == "Event")
				{
					string eventType = xmlTextReader.GetAttribute("Type");
					GameObject mesh = p_mainFrm.FindObjectByName(p_objectModel, xmlTextReader.GetAttribute("Mesh"));
					string action1 = string.Empty;
					string action2 = string.Empty;
					string sound1 = string.Empty;
					string sound2 = string.Empty;
					// Event types map to PL_MODELEVENT; an unknown type stays NONE and is still
					// added. HIDE reads only Root as its first action, and every other type reads
					// both actions and both sounds.
					PL_MODELEVENT modelEvent = PL_MODELEVENT.NONE;
					if (eventType == "oneshot")
					{
						modelEvent = PL_MODELEVENT.ONESHOT;
					}
					else if (eventType == "repeat")
					{
						modelEvent = PL_MODELEVENT.REPEAT;
					}
					else if (eventType == "switch")
					{
						modelEvent = PL_MODELEVENT.SWITCH;
					}
					else if (eventType == "hide")
					{
						modelEvent = PL_MODELEVENT.HIDE;
					}
					if (modelEvent == PL_MODELEVENT.HIDE)
					{
						action1 = xmlTextReader.GetAttribute("Root");
					}
					else
					{
						action1 = xmlTextReader.GetAttribute("Action1");
						action2 = xmlTextReader.GetAttribute("Action2");
						sound1 = xmlTextReader.GetAttribute("Sound1");
						sound2 = xmlTextReader.GetAttribute("Sound2");
					}
					p_listModelevent.Push(new PLModelevent(mesh, modelEvent, action1, action2, sound1, sound2, p_mainFrm));
				}
				else if (xmlTextReader.Name == "Dirt")
				{
					assetName = xmlTextReader.GetAttribute("Name");
					iconName = xmlTextReader.GetAttribute("Icon");
					// Each asset receives its list length before the push, which is its zero-based
					// position, the same for dirt, scratch and sticker.
					p_listDirt.Push(new PLAsset(p_listDirt.length, assetName, iconName, attributeFrame, p_sceneShowroom));
				}
				else if (xmlTextReader.Name == "Scratch")
				{
					assetName = xmlTextReader.GetAttribute("Name");
					iconName = xmlTextReader.GetAttribute("Icon");
					p_listScratch.Push(new PLAsset(p_listScratch.length, assetName, iconName, attributeFrame, p_sceneShowroom));
				}
				else if (xmlTextReader.Name == "Sticker")
				{
					assetName = xmlTextReader.GetAttribute("Name");
					iconName = xmlTextReader.GetAttribute("Icon");
					p_listSticker.Push(new PLAsset(p_listSticker.length, assetName, iconName, attributeFrame, p_sceneShowroom));
				}
			}
		}
		xmlTextReader.Close();
	}
	
	/// <summary>
	/// Reads forward until an element named tag and returns its text content, or null when the
	/// document ends first.
	/// </summary>
	public virtual string XMLGetValue(XmlTextReader reader, string tag)
	{
		while (reader.Read())
		{
			if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == tag)
			{
				string result = reader.ReadString();
				return result;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Reads forward until a node named tag, whether start or end element, and leaves the reader on
	/// it, or at the end of the document if none is found.
	/// </summary>
	public virtual void XMLJumpTo(XmlTextReader reader, string tag)
	{
		while (reader.Read())
		{
			reader.MoveToElement();
			if (reader.Name == tag)
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// Skips to the next content node and returns its text content.
	/// </summary>
	public virtual string XMLGetValue(XmlTextReader reader)
	{
		reader.MoveToContent();
		return reader.ReadString();
	}
	
	public virtual string XMLGetAttribute(XmlTextReader reader, string attribute)
	{
		return reader.GetAttribute(attribute);
	}
	
	/// <summary>
	/// Writes the message to the Unity console; LoadUserdata uses it to report a failed parse.
	/// </summary>
	public virtual void print(object message)
	{
		Debug.Log(message);
	}
}
