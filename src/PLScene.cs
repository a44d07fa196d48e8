/*
 * Base behaviour for the app's scenes: shared depth and camera limits, a lifecycle, and per-frame
 * decoding of input into one event. First caches MainFrm and fade times; Prepare and Drop stop
 * updates, while Go starts them and, after a delay, unloads unused assets. UpdateScene calls
 * UpdateTouchEvent, which turns mouse input in the editor, or touch input on a device, into a
 * PL_EVENT and fills the p_touch fields for subclasses to read. An open popup turns the event into
 * NONE.
 */
using System;
using System.Collections;
using UnityEngine;

	[Serializable]
	public class PLScene : MonoBehaviour
	{
		[Serializable]
		public enum PL_EVENT
		{
			NONE = 0,
			TOUCH = 1,
			STANDING = 2,
			MOVE = 3,
			RELEASE = 4
		}

		[NonSerialized]
		public static float s_depthRunner;

		public MainFrm p_mainFrm;

		public bool p_enableUpdate;

		[NonSerialized]
		public static Color s_colorDefault = new Color(0.45f, 0.45f, 0.45f, 1);

		[NonSerialized]
		public static Color s_colorDisable = new Color(0.25f, 0.25f, 0.25f, 1);

		[NonSerialized]
		public static float s_camOrthoSizeMaxRunner = 6f;

		[NonSerialized]
		public static float s_camOrthoSizeMax = 3f;

		[NonSerialized]
		public static float s_camOrthoSizeMin = 1.8f;

		[NonSerialized]
		public static float s_camFOVMax = 90f;

		[NonSerialized]
		public static float s_camFOVDefault = 60f;

		[NonSerialized]
		public static float s_camFOVMin = 30f;

		[NonSerialized]
		public static float s_depthBackground = 10f;

		[NonSerialized]
		public static float s_depthInstruction = 9f;

		/// <summary>
		/// Depths used as z values; CreateMap, for one, places maps at s_depthRunnerMap minus
		/// s_depthCamRunner.
		/// </summary>
		[NonSerialized]
		public static float s_depthAttachedPoint = -8f;

		[NonSerialized]
		public static float s_depthSlotShape = -10f;

		[NonSerialized]
		public static float s_depthLever = -10f;

		[NonSerialized]
		public static float s_depthRunnerMap = -10f;

		[NonSerialized]
		public static float s_depthSlotFactor = -12f;

		[NonSerialized]
		public static float s_depthDetachedPart = -20f;

		[NonSerialized]
		public static float s_depthCamRunner = -50f;

		[NonSerialized]
		public static float s_depthCamModel = -6.5f;

		[NonSerialized]
		public static float s_depthCamModelUI = -3f;

		public float p_timeFadeIn;

		public float p_timeFadeOut;

		public float p_timeButtonEnabled;

		/// <summary>
		/// In the editor this is 1, or 2 for a right-button press.
		/// </summary>
		public int p_tapCount;

		/// <summary>
		/// Midpoint of a two-finger gesture, carried from frame to frame.
		/// </summary>
		public Vector2 p_touchPointMiddle;

		public Vector2 p_touchMove;

		/// <summary>
		/// Two-finger values; pinch is scaled spread change and twist is an angle in degrees.
		/// </summary>
		public float p_touchPinch;

		public float p_touchTwist;

		public Vector2 p_touchPrev;

		public Vector2 p_touchPoint;

		public Vector2 p_touchDelta;

		public int p_touchCount;

		public PLScene()
			: base()
		{
			p_touchMove = new Vector2(0f, 0f);
		}

		public virtual void First()
		{
			p_mainFrm = (MainFrm)GetComponent(typeof(MainFrm));
			p_timeFadeIn = 0.8f;
			p_timeFadeOut = 0.8f;
			p_timeButtonEnabled = 0.8f;
		}

		public virtual void Prepare()
		{
			p_enableUpdate = false;
		}

		/// <summary>
		/// Waits 0.1 s plus the fade-in time, or 2.6 s when entering the information scene from the
		/// collection with p_gotoWorkbench set; updates start before the wait.
		/// </summary>
		public virtual IEnumerator Go()
		{
			float sec = 0.1f;
			if (p_mainFrm.p_scene == p_mainFrm.p_sceneInformation && p_mainFrm.p_scenePrev == p_mainFrm.p_sceneCollection && p_mainFrm.p_sceneInformation.p_gotoWorkbench)
			{
				sec += 2.5f;
			}
			else
			{
				sec = (float)(sec + p_timeFadeIn);
			}
			p_enableUpdate = true;
			yield return new WaitForSeconds(sec);
			GC();
		}

		public virtual void Drop()
		{
			p_enableUpdate = false;
		}

		public virtual void UpdateGUI()
		{
		}

		public virtual void UpdateScene()
		{
			UpdateTouchEvent();
		}

		public virtual PL_EVENT UpdateTouchEvent()
		{
			PL_EVENT touchEvent = PL_EVENT.NONE;
			// The mouse emulates one touch, and the else-if chain lets only one button state count
			// per frame: left down gives TOUCH, left held gives MOVE only if moved, left up gives
			// RELEASE, and right down gives TOUCH with a tap count of 2.
			if (Application.isEditor)
			{
				p_tapCount = 1;
				if (Input.GetMouseButtonDown(0))
				{
					p_touchPrev = Input.mousePosition;
					p_touchPoint = p_touchPrev;
					p_touchDelta = new Vector2(0f, 0f);
					touchEvent = PL_EVENT.TOUCH;
				}
				else if (Input.GetMouseButton(0))
				{
					p_touchPrev = p_touchPoint;
					p_touchPoint = Input.mousePosition;
					p_touchDelta = p_touchPoint - p_touchPrev;
					touchEvent = ((!(p_touchDelta == Vector2.zero)) ? PL_EVENT.MOVE : PL_EVENT.NONE);
				}
				else if (Input.GetMouseButtonUp(0))
				{
					touchEvent = PL_EVENT.RELEASE;
				}
				else if (Input.GetMouseButtonDown(1))
				{
					p_touchPrev = Input.mousePosition;
					p_touchPoint = p_touchPrev;
					p_touchDelta = new Vector2(0f, 0f);
					touchEvent = PL_EVENT.TOUCH;
					p_tapCount = 2;
				}
				p_touchCount = 1;
			}
			else if (p_mainFrm.orientation != Screen.orientation)
			{
				touchEvent = PL_EVENT.RELEASE;
				p_mainFrm.orientation = Screen.orientation;
			}
			else
			{
				// Clears the last frame's two-finger values before reading the new count.
				if (p_touchCount == 2)
				{
					p_touchMove = new Vector2(0f, 0f);
					p_touchPinch = 0f;
					p_touchTwist = 0f;
				}
				p_touchCount = Input.touchCount;
				if (p_touchCount == 1)
				{
					Touch touch = Input.GetTouch(0);
					p_tapCount = touch.tapCount;
					p_touchPoint = touch.position;
					p_touchDelta = touch.deltaPosition;
					// Derives the previous point from this frame's delta.
					p_touchPrev = p_touchPoint - p_touchDelta;
					TouchPhase touchPhase = touch.phase;
					switch (touchPhase)
					{
					case TouchPhase.Began:
						touchEvent = PL_EVENT.TOUCH;
						break;
					case TouchPhase.Moved:
						touchEvent = ((!(p_touchDelta == Vector2.zero)) ? PL_EVENT.MOVE : PL_EVENT.NONE);
						break;
					case TouchPhase.Stationary:
						touchEvent = PL_EVENT.STANDING;
						break;
					case TouchPhase.Ended:
						touchEvent = PL_EVENT.RELEASE;
						break;
					case TouchPhase.Canceled:
						touchEvent = PL_EVENT.RELEASE;
						break;
					}
				}
				else if (p_touchCount == 2)
				{
					Touch firstTouch = Input.GetTouch(0);
					Touch secondTouch = Input.GetTouch(1);
					Vector3 middle = default(Vector3);
					// Priority: any Began gives TOUCH, otherwise any Ended or Canceled gives
					// RELEASE, otherwise any Moved gives MOVE; two stationary fingers give NONE.
					touchEvent = ((firstTouch.phase == TouchPhase.Began || secondTouch.phase == TouchPhase.Began) ? PL_EVENT.TOUCH : ((firstTouch.phase == TouchPhase.Ended || secondTouch.phase == TouchPhase.Ended || firstTouch.phase == TouchPhase.Canceled || secondTouch.phase == TouchPhase.Canceled) ? PL_EVENT.RELEASE : ((firstTouch.phase == TouchPhase.Moved || secondTouch.phase == TouchPhase.Moved) ? PL_EVENT.MOVE : PL_EVENT.NONE)));
					switch (touchEvent)
					{
					case PL_EVENT.TOUCH:
						p_touchPointMiddle = (firstTouch.position + secondTouch.position) * 0.5f;
						p_touchPoint = p_touchPointMiddle;
						p_touchDelta = Vector3.one;
						p_touchPrev = Vector3.one;
						p_touchMove = Vector3.one;
						break;
					case PL_EVENT.MOVE:
						middle = (firstTouch.position + secondTouch.position) * 0.5f;
						// The midpoint moving from (100,100) to (110,104) gives a move and delta
						// of (10,4).
						p_touchMove = middle - (Vector3)p_touchPointMiddle;
						p_touchPrev = p_touchPointMiddle;
						p_touchPointMiddle = middle;
						p_touchPoint = p_touchPointMiddle;
						p_touchDelta = p_touchMove;
						break;
					}
					// Span before this frame is rebuilt from the deltas; spreading from 200 to 230
					// pixels gives a pinch of 30 / 150 = 0.2.
					Vector2 span = firstTouch.position - secondTouch.position;
					Vector2 prevSpan = span - (firstTouch.deltaPosition - secondTouch.deltaPosition);
					p_touchPinch = (0f - (prevSpan.magnitude - span.magnitude)) / 150f;
					// The cross product over both lengths is the sine of the turn between spans;
					// Asin times 57.29578 gives degrees in -90 to 90, positive for a clockwise
					// turn.
					float sinTwist = (prevSpan.y * span.x - prevSpan.x * span.y) / (prevSpan.magnitude * span.magnitude);
					p_touchTwist = Mathf.Asin(sinTwist) * 57.29578f;
				}
				else if (p_touchCount > 2)
				{
					touchEvent = PL_EVENT.RELEASE;
				}
			}
			if (touchEvent == PL_EVENT.RELEASE)
			{
				p_mainFrm.PLButtonDeactivate();
			}
			// Touch fields and button deactivation still update while a popup is open; only the
			// returned event is suppressed.
			if (p_mainFrm.p_popup.length > 0)
			{
				touchEvent = PL_EVENT.NONE;
			}
			return touchEvent;
		}

		public virtual void GC()
		{
			// Stores the asset-unload operation so other code can check when it finishes.
			p_mainFrm.p_async = Resources.UnloadUnusedAssets();
		}
	}
