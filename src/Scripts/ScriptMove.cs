/*
 * Scrolls the camera it sits on by mouse drag, with inertia, inside bounds set by four edge
 * transforms. Update turns pixel drag into world units through aspectRatio, adds it to the
 * forceways velocity, translates by it and damps it each frame. When the view would cross an edge,
 * the velocity reverses at a small fraction. lockedXTransition limits motion to the vertical axis,
 * and a quick tap while zoomed out asks MapSceneScript to focus there.
 */
using UnityEngine;

public class ScriptMove : MonoBehaviour {

	public Transform ivicaGore;
	public Transform ivicaDole;
	public Transform ivicaLevo;
	public Transform ivicaDesno;
	private float speed = 60F;
	private Vector3 startP;
	private Vector3 endP;
	private float aspectRatio;
	[HideInInspector]
	public Vector2 forceways;
	private bool holdingScroll;
	public bool lockedXTransition;
	public bool keepInside;
	private float clickTime;

	public bool IsInside (Vector3 trgt) {
		if (trgt.y > ivicaGore.position.y || trgt.y < ivicaDole.position.y) {
			return false;
		}
		if (!lockedXTransition) {
			if (trgt.x > ivicaDesno.position.x || trgt.x < ivicaLevo.position.x) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Gives a small push inward when the view's edge passes a bound; the half-height is
	/// orthographicSize and the half-width is that times aspect. A later check on the same axis
	/// overrides an earlier one, so bottom wins over top.
	/// </summary>
	public Vector2 IsInsideEdge (Vector3 trgt) {
		var returned = Vector2.zero;
		if (trgt.y > ivicaGore.position.y - Camera.main.orthographicSize) {
			returned = new Vector2 (0, -0.051f);
		} 
		if (trgt.y < ivicaDole.position.y + Camera.main.orthographicSize) {
			returned = new Vector2 (0, 0.051f);
		}
		if (!lockedXTransition) {
			if (trgt.x > ivicaDesno.position.x - Camera.main.orthographicSize * Camera.main.aspect) {
				returned = new Vector2 (-0.051f, returned.y);
			} 
			if (trgt.x < ivicaLevo.position.x + Camera.main.orthographicSize * Camera.main.aspect) {
				returned = new Vector2 (0.051f, returned.y);
			}
		}
		return returned;
	}

	private void Start() {
		// Pixels per world unit vertically, e.g. orthographicSize 5 on a 1000-pixel screen gives
		// 100.
		aspectRatio = Screen.height / (Camera.main.orthographicSize * 2F); // 1280 / 7 ili 2021 (v kao ref) / 7  -  visina znaci v jer pomeranje po vertikali
	}

	private void Update () {
		// Fires once: the first nonzero push becomes the velocity and the flag turns off.
		if (keepInside) {
			var ins = IsInsideEdge (transform.position);
			if (ins != Vector2.zero) {
				keepInside = false;
				forceways = ins;
			}
		}
		// At 60 fps this step is 1, or 3 when zoomed out.
		float tmp = speed * Time.deltaTime * (MapSceneScript.zoomOutBool ? 3 : 1);
		if (Input.GetMouseButtonDown(0)){ // mis je prvi put dole
			// A press over UI ends the frame here, skipping all movement.
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject ()) {
				return;
			}
			clickTime = Time.time;
			holdingScroll = true;
			forceways = Vector2.zero;
			startP = Input.mousePosition;
		} 
		if (Input.GetMouseButtonUp(0)){ // mis je solovao
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject ()) {
				return;
			}
			holdingScroll = false;
			if (MapSceneScript.zoomOutBool) {
				endP = Input.mousePosition;
				// A tap is shorter than half a second and moves under 5 pixels; it focuses only
				// inside the bounds.
				if ((Time.time - clickTime < 0.5F) && (Vector3.Distance (startP, endP) < 5)) {
					if (IsInside (GetComponent<Camera>().ScreenToWorldPoint (Input.mousePosition))) {
						MapSceneScript.activeObject.FocusCameraToPoint (Input.mousePosition);
					}				
				}
			}
			startP = endP = Vector3.zero;
		}
		else if (Input.GetMouseButton(0)){
			if (holdingScroll) {
				endP = Input.mousePosition;
				if (!lockedXTransition) {
					// E.g. a 160-pixel drag at aspectRatio 100 adds 0.1; with x locked the divisor
					// is 10, so the same drag moves further.
					forceways.y += ((startP.y - endP.y) / aspectRatio) / 16F;
				} else {
					forceways.y += ((startP.y - endP.y) / aspectRatio) / 10F;
				}
				if (!lockedXTransition) {
					forceways.x += ((startP.x - endP.x) / aspectRatio) / 16F;
					// Half the view is added only on the side of motion; crossing a bound ends the
					// drag and bounces the velocity at 15 percent.
					if (transform.position.x - (forceways.x < 0 ? GetComponent<Camera>().orthographicSize * Camera.main.aspect	 : 0) + forceways.x < ivicaLevo.position.x || transform.position.x + (forceways.x > 0 ? GetComponent<Camera>().orthographicSize * Camera.main.aspect : 0) > ivicaDesno.position.x) {
						holdingScroll = false;
						forceways.x = -forceways.x * 0.15F; 
					}
				}
				if (transform.position.y + (forceways.y > 0 ? GetComponent<Camera>().orthographicSize : 0) + forceways.y > ivicaGore.position.y || transform.position.y - (forceways.y < 0 ? GetComponent<Camera>().orthographicSize : 0) + forceways.y < ivicaDole.position.y) {
					holdingScroll = false;
					forceways.y = -forceways.y * 0.15F; 
				}
				transform.Translate(forceways.x * tmp, forceways.y * tmp, 0); 
				startP = endP;
				// Damping is 0.92 per frame while dragging and 0.95 while coasting; coasting stops
				// below magnitude 0.01.
				forceways *= 0.92F;  
				MapSceneScript.moved = true;	
			} else if (forceways.magnitude > 0.01F) {
				if (!lockedXTransition) {
					if (transform.position.x - (forceways.x < 0 ? GetComponent<Camera>().orthographicSize * Camera.main.aspect : 0) + forceways.x < ivicaLevo.position.x || transform.position.x + (forceways.x > 0 ? GetComponent<Camera>().orthographicSize * Camera.main.aspect : 0) + forceways.x > ivicaDesno.position.x) {
						forceways.x = -forceways.x * 0.1F; 
					}
				}
				if (transform.position.y + (forceways.y > 0 ? GetComponent<Camera>().orthographicSize : 0) + forceways.y > ivicaGore.position.y || transform.position.y - (forceways.y < 0 ? GetComponent<Camera>().orthographicSize : 0) + forceways.y < ivicaDole.position.y) {
					forceways.y = -forceways.y * 0.1F; 
				}
				transform.Translate(forceways.x * tmp, forceways.y * tmp, 0); 
				forceways *= 0.95F;
				MapSceneScript.moved = true;			
			} else {
				forceways = Vector3.zero;
			}
		} else {
			// With no button down the same coasting runs, but the x test here uses the camera
			// centre without the half-width.
			if (forceways.magnitude > 0.01F) {
				if (!lockedXTransition) {
					if (transform.position.x + forceways.x < ivicaLevo.position.x || transform.position.x + forceways.x > ivicaDesno.position.x) {
						forceways.x = -forceways.x * 0.1F;
					}
				}
				if (transform.position.y + (forceways.y > 0 ? GetComponent<Camera>().orthographicSize : 0) + forceways.y > ivicaGore.position.y || transform.position.y - (forceways.y < 0 ? GetComponent<Camera>().orthographicSize : 0) + forceways.y < ivicaDole.position.y) {
					forceways.y = -forceways.y * 0.1F;
				}
				transform.Translate(forceways.x * tmp, forceways.y * tmp, 0);
				forceways *= 0.95F;
				MapSceneScript.moved = true;	
			} else {
				forceways = Vector3.zero;
			}
		}
	}
}
