/*
 * Models one runner: a scene object with a fixed number of part slots, a shortcut texture, and a
 * small map plane that sits in a row with the other runners' maps. The constructor appends the
 * runner to a shared list and takes its position there as index, then may call Set, which binds to
 * a pre-placed scene object and records its starting transform and colour. AddMap builds this
 * runner's map plane from texShortcut and then re-animates every map in the shared list into an
 * evenly spaced row. Part groups go into listParts slots, each attached beside a named pivot
 * child, and Destroy tears things down either at once or through fade animations.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

	[Serializable]
	public class PLRunner
	{
		/// <summary>
		/// Slot count of listParts; AddSubparts without an index fills the first empty slot of
		/// these.
		/// </summary>
		[NonSerialized]
		public static int RUNNER_MAX_PARTS = 6;

		/// <summary>
		/// Width of one map plane in UI units; the row spacing per map is 1.3 times this, i.e. 78.
		/// </summary>
		[NonSerialized]
		public static int WIDTHMAPRUNNER = 60;

		/// <summary>
		/// Widest map row that is still centred; a wider row starts at the left edge of a centred
		/// 900-unit window.
		/// </summary>
		[NonSerialized]
		public static int WIDTHMAX = 900;

		[NonSerialized]
		public static int HEIGHTVISIBLE = 695;

		[NonSerialized]
		public static int HEIGHTINVISIBLE = -100;

		[NonSerialized]
		public static Color COLOR_COMMON = new Color(0.47058824f, 0.47058824f, 0.47058824f, 1);

		[NonSerialized]
		public static Color COLOR_UNFOCUSEDRUNNER = new Color(0.05f, 0.05f, 0.05f, 0.3f);

		[NonSerialized]
		public static Color COLOR_SELECTFACTOR = new Color(0.39215687f, 0.7058824f, 1, 1);

		[NonSerialized]
		public static Color COLOR_DISABLEDFACTOR = new Color(0.3137255f, 0.3137255f, 0.3137255f, 1);

		[NonSerialized]
		public static Color SPECULAR_COMMON = new Color(0.47058824f, 0.47058824f, 0.47058824f, 1);

		[NonSerialized]
		public static Color SPECULAR_UNFOCUSEDRUNNER = new Color(0.47f, 0.47f, 0.47f, 1);

		[NonSerialized]
		public static Color SPECULAR_SELECTFACTOR = new Color(0, 0, 0, 1);

		[NonSerialized]
		public static Color SPECULAR_DISABLEDFACTOR = new Color(0.5882353f, 0.5882353f, 0.5882353f, 1);

		/// <summary>
		/// "R" plus the two-digit 1-based index, e.g. index 0 gives "R01"; stays empty when Set
		/// does not bind a scene object.
		/// </summary>
		public string id;

		/// <summary>
		/// Position in listRunner when constructed; it is not updated if the list later changes.
		/// </summary>
		public int index;

		public GameObject @object;

		public GameObject objectMap;

		/// <summary>
		/// World y of the map row when shown; ShowMap moves to or away from this value.
		/// </summary>
		public float objectMap_y;

		public PLObjRef reference;

		/// <summary>
		/// Null until the first AddSubparts, then RUNNER_MAX_PARTS entries where null marks an
		/// empty slot.
		/// </summary>
		public Array listParts;

		public MainFrm mainFrm;

		public PLSceneWorkbench workbench;

		public Texture2D texShortcut;

		/// <summary>
		/// List shared by all runners; each constructor pushes its runner onto it.
		/// </summary>
		public Array listRunner;

		public float ratioColor0;

		public float ratioColor1;

		/// <summary>
		/// Number of filled slots, raised by AddSubparts and lowered by DeleteSubparts.
		/// </summary>
		public int countOfParts;

		public PLRunner(Array _listRunner, bool setData, bool visible, MainFrm _mainFrm)
		{
			id = string.Empty;
			this.mainFrm = _mainFrm;
			workbench = this.mainFrm.p_sceneWorkbench;
			listRunner = _listRunner;
			// Read before Push, so index is this runner's own position, e.g. 0 for an empty list.
			index = listRunner.length;
			listParts = null;
			countOfParts = 0;
			listRunner.Push(this);
			@object = null;
			texShortcut = null;
			// With setData false, @object and texShortcut stay null until Set is called.
			if (setData)
			{
				Set(visible);
			}
		}

		public virtual void Set(bool visible)
		{
			PLContent p_content = mainFrm.p_content;
			// Only the first p_countOfRunnerDefault runners bind to existing scene objects, e.g.
			// index 2 finds "R03" and its child "Reflect03".
			if (index < p_content.p_countOfRunnerDefault)
			{
				id = RuntimeServices.op_Addition("R", (index + 1).ToString("d2"));
				@object = GameObject.Find(id).gameObject;
				string reflectName = RuntimeServices.op_Addition("Reflect", (index + 1).ToString("d2"));
				GameObject reflect = @object.transform.Find(reflectName).gameObject;
				// Zero scale hides the reflection child while leaving it active.
				reflect.transform.localScale = Vector3.zero;
			}
			int width = mainFrm.texRenderRunner.width;
			int height = mainFrm.texRenderRunner.height;
			// Sized like mainFrm.texRenderRunner, with mipmaps; CreateMap uses it as the map
			// plane's texture.
			texShortcut = new Texture2D(width, height, TextureFormat.ARGB32, true);
			texShortcut.mipMapBias = 0f;
			Transform transform = @object.transform;
			reference = new PLObjRef(transform.position, transform.rotation, transform.localScale, @object.renderer.material.color, null);
		}

		public virtual void AddMap(bool visible)
		{
			int mapsLeft = default(int);
			int mapY = default(int);
			if (visible)
			{
				mapY = HEIGHTVISIBLE;
			}
			else
			{
				mapY = HEIGHTINVISIBLE;
			}
			// Row width includes this runner, e.g. 5 runners give 60 * 1.3 * 5 = 390, which fits
			// under WIDTHMAX and is centred on the device width.
			float mapsWidth = WIDTHMAPRUNNER * 1.3f * listRunner.length;
			if (mapsWidth <= WIDTHMAX)
			{
				mapsLeft = (int)((MainFrm.s_deviceWidth - mapsWidth) / 2);
			}
			else
			{
				mapsLeft = (MainFrm.s_deviceWidth - WIDTHMAX) / 2;
			}
			// The new map starts just past the row's right end (mapsLeft + mapsWidth + 30), and
			// RelocateListMap then slides every map into its slot.
			CreateMap(new Rect(mapsLeft + mapsWidth + WIDTHMAPRUNNER / 2, mapY, WIDTHMAPRUNNER, 52f));
			RelocateListMap();
		}

		public virtual void CreateMap(Rect rc)
		{
			// Named "Map#" plus the two-digit 0-based index, and faded in from clear to white over
			// 0.2 s.
			objectMap = mainFrm.CreatePlane(RuntimeServices.op_Addition("Map#", index.ToString("d2")), rc, texShortcut, mainFrm.p_camRunnerUI, "Hide", 100);
			mainFrm.StartAnimationObject(objectMap, Color.clear, Color.white, 0f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.NONE);
			// Depth relative to the runner camera: -10 - (-50) = 40.
			float depth = PLScene.s_depthRunnerMap - PLScene.s_depthCamRunner;
			Vector3 position = objectMap.transform.position;
			position.z = depth;
			objectMap.transform.position = position;
			// Converts the UI row height HEIGHTVISIBLE + 26 through the runner UI camera into the
			// world y stored for ShowMap.
			objectMap_y = mainFrm.p_camRunnerUI.ScreenToWorldPoint(mainFrm.UI_Vector2OriginToScreen(0f, HEIGHTVISIBLE + 26)).y;
			MeshFilter meshFilter = (MeshFilter)objectMap.GetComponent(typeof(MeshFilter));
			Mesh mesh = meshFilter.mesh;
			// Maps the plane onto the middle of the shortcut texture: 0.06 to 0.94 across and
			// 0.235 to 0.76 down.
			mesh.uv = new Vector2[4]
			{
				new Vector2(0.06f, 0.235f),
				new Vector2(0.94f, 0.235f),
				new Vector2(0.06f, 0.76f),
				new Vector2(0.94f, 0.76f)
			};
			float alpha = 0.5f;
			Color color = objectMap.renderer.material.color;
			color.a = alpha;
			objectMap.renderer.material.color = color;
		}

		/// <summary>
		/// Creates the slots on first use, then picks the first null slot; when all are full, the
		/// group is not added.
		/// </summary>
		public virtual void AddSubparts(PLParts addSubparts)
		{
			int i;
			if (RuntimeServices.EqualityOperator(listParts, null))
			{
				listParts = new Array(RUNNER_MAX_PARTS);
				i = 0;
				for (; i < RUNNER_MAX_PARTS; i++)
				{
					listParts[i] = null;
				}
			}
			i = 0;
			for (; i < listParts.length; i++)
			{
				if (RuntimeServices.EqualityOperator(listParts[i], null))
				{
					break;
				}
			}
			if (i != listParts.length)
			{
				AddSubparts(addSubparts, i);
			}
		}

		/// <summary>
		/// The caller chooses the slot; the runner object must have a child named object name +
		/// "pivot" + addIndex, e.g. "R01pivot2".
		/// </summary>
		public virtual void AddSubparts(PLParts addSubparts, int addIndex)
		{
			int i;
			if (RuntimeServices.EqualityOperator(listParts, null))
			{
				listParts = new Array(RUNNER_MAX_PARTS);
				for (i = 0; i < RUNNER_MAX_PARTS; i++)
				{
					listParts[i] = null;
				}
			}
			PLPart assembledPart = addSubparts.assembledPart;
			Transform transform = assembledPart.@object.transform;
			string pivotName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(@object.name, "pivot"), addIndex.ToString());
			GameObject pivot = @object.transform.Find(pivotName).gameObject;
			// The transform is saved and reset so bounds are measured at identity pose, then
			// restored and measured again for the current pose.
			Vector3 position = transform.position;
			Quaternion rotation = transform.rotation;
			Vector3 localScale = transform.localScale;
			transform.position = Vector3.zero;
			transform.rotation = Quaternion.identity;
			transform.localScale = Vector3.one;
			workbench.UpdatePartBounds(assembledPart);
			// Scale makes the bounds diagonal 2 units long, e.g. a size magnitude of 4 gives a
			// scale of 0.5.
			assembledPart.reference = new PLObjRef(pivot.transform.position, Quaternion.identity, Vector3.one * 2 / assembledPart.bounds.size.magnitude);
			transform.position = position;
			transform.rotation = rotation;
			transform.localScale = localScale;
			workbench.UpdatePartBounds(assembledPart);
			assembledPart.runner = this;
			assembledPart.detached = false;
			// Parenting to the pivot's parent makes the part a sibling of the pivot.
			transform.parent = pivot.transform.parent;
			listParts[addIndex] = addSubparts;
			countOfParts++;
		}

		public virtual void DeleteSubparts(PLParts delSubparts)
		{
			DeleteSubparts(delSubparts.assembledPart);
		}

		/// <summary>
		/// The part is always unparented, but the slot is cleared and the count lowered only if the
		/// part is found.
		/// </summary>
		public virtual void DeleteSubparts(PLPart assembledPart)
		{
			assembledPart.@object.transform.parent = null;
			int trayIndex = FindPartIndexInTray(assembledPart);
			if (trayIndex >= 0)
			{
				listParts[FindPartIndexInTray(assembledPart)] = null;
				countOfParts--;
			}
		}

		public virtual void RelocateListMap()
		{
			// Entries are untyped, so each is coerced to PLRunner; the row y comes from the first
			// runner, which must already have a map.
			object first = listRunner[0];
			if (!(first is PLRunner))
			{
				first = RuntimeServices.Coerce(first, typeof(PLRunner));
			}
			PLRunner firstRunner = (PLRunner)first;
			float y = firstRunner.objectMap.transform.localPosition.y;
			int length = listRunner.length;
			float mapsWidth = WIDTHMAPRUNNER * 1.3f * length;
			int mapX = default(int);
			if (mapsWidth <= WIDTHMAX)
			{
				mapX = (int)((MainFrm.s_deviceWidth - mapsWidth) / 2);
			}
			else
			{
				mapX = (MainFrm.s_deviceWidth - WIDTHMAX) / 2;
			}
			Camera p_camRunner = mainFrm.p_camRunner;
			Vector3 position = p_camRunner.transform.position;
			PL_ANIPARAM aniParam = PL_ANIPARAM.SRCBEGIN | PL_ANIPARAM.LOCALPOS;
			for (int i = 0; i < length; i++)
			{
				object item = listRunner[i];
				if (!(item is PLRunner))
				{
					item = RuntimeServices.Coerce(item, typeof(PLRunner));
				}
				PLRunner runner = (PLRunner)item;
				if (runner.objectMap != null)
				{
					// Target x is the slot centre mapX + 30; subtracting the camera position gives
					// a camera-relative point, whose y and z are then replaced by the row y and
					// the map's own z.
					Vector2 screenPos = mainFrm.UI_Vector2OriginToScreen(mapX + WIDTHMAPRUNNER / 2, MainFrm.s_deviceHeight - (HEIGHTVISIBLE + 26));
					Vector3 mapPos = p_camRunner.ScreenToWorldPoint(screenPos) - position;
					Vector3 localPosition = runner.objectMap.transform.localPosition;
					mapPos.y = y;
					mapPos.z = localPosition.z;
					// Each map animates for 0.2 s, starting 0.05 s after the one before it.
					mainFrm.StartAnimationObject(runner.objectMap, localPosition, mapPos, i * 0.05f, 0.2f, PL_ANICTRLTYPE.TRIGONAL, aniParam);
				}
				// mapX advances even for runners without a map, so their slots stay empty.
				mapX = (int)(mapX + WIDTHMAPRUNNER * 1.3f);
			}
		}

		/// <summary>
		/// Shown maps sit at objectMap_y, and hidden ones four map heights below; begin and sec
		/// both zero snaps without animating.
		/// </summary>
		public virtual void ShowMap(bool show, float begin, float sec)
		{
			Vector3 localPosition = objectMap.transform.localPosition;
			if (show)
			{
				localPosition.y = objectMap_y;
			}
			else
			{
				localPosition.y = objectMap_y - objectMap.renderer.bounds.size.y * 4;
			}
			if (begin == 0 && sec == 0)
			{
				objectMap.transform.localPosition = localPosition;
			}
			else
			{
				mainFrm.StartAnimationObject(objectMap, objectMap.transform.localPosition, localPosition, begin, sec, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.LOCALPOS);
			}
		}

		/// <summary>
		/// listParts must exist; null slots are skipped.
		/// </summary>
		public virtual bool ExistPartInTray(PLPart part)
		{
			int i = 0;
			for (; i < listParts.length; i++)
			{
				object item = listParts[i];
				if (!(item is PLParts))
				{
					item = RuntimeServices.Coerce(item, typeof(PLParts));
				}
				PLParts parts = (PLParts)item;
				if (RuntimeServices.EqualityOperator(parts, null))
				{
					continue;
				}
				if (RuntimeServices.EqualityOperator(part, parts.assembledPart))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the slot holding the part, or -1 when it is in no slot.
		/// </summary>
		public virtual int FindPartIndexInTray(PLPart assembledPart)
		{
			int i = 0;
			for (; i < listParts.length; i++)
			{
				object item = listParts[i];
				if (!(item is PLParts))
				{
					item = RuntimeServices.Coerce(item, typeof(PLParts));
				}
				PLParts parts = (PLParts)item;
				if (RuntimeServices.EqualityOperator(parts, null))
				{
					continue;
				}
				if (RuntimeServices.EqualityOperator(assembledPart, parts.assembledPart))
				{
					return i;
				}
			}
			return -1;
		}

		public virtual void Destroy(bool immediate)
		{
			if (immediate)
			{
				// Each object is destroyed at once and its field cleared.
				if (@object != null)
				{
					UnityEngine.Object.DestroyImmediate(@object);
					@object = null;
				}
				if (objectMap != null)
				{
					UnityEngine.Object.DestroyImmediate(objectMap);
					objectMap = null;
				}
				if (texShortcut != null)
				{
					UnityEngine.Object.DestroyImmediate(texShortcut);
					texShortcut = null;
				}
			}
			else
			{
				// Fades the runner object and shrinks the map over 0.15 s; the DESTROY flag hands
				// their removal to the animation.
				mainFrm.StartAnimationObject(@object, Color.clear, new Color(1, 1, 1, 0), 0f, 0.15f, PL_ANICTRLTYPE.TRIGONAL, PL_ANIPARAM.SRCBEGIN | PL_ANIPARAM.DESTROY);
				mainFrm.StartAnimationObject(objectMap, 1f, 0.1f, 0f, 0.15f, PL_ANICTRLTYPE.TRIGONALHALF, PL_ANIPARAM.DESTROY);
				// Navigation goes to whichever runner is last in the shared list at this moment.
				int lastIndex = listRunner.length - 1;
				if (lastIndex >= 0)
				{
					workbench.StartNavigationRunner(lastIndex, true);
				}
				if (!RuntimeServices.EqualityOperator(listParts, null))
				{
					listParts.Clear();
					listParts = null;
				}
				if (texShortcut != null)
				{
					// The delay of 0.3 s outlasts the 0.15 s animations that may still show the
					// texture.
					UnityEngine.Object.Destroy(texShortcut, 0.3f);
					texShortcut = null;
				}
			}
		}

		public virtual void print(object message)
		{
			Debug.Log(message);
		}
	}
