/*
 * Turns mouse and touch input into piece dragging and touch commands each frame. A left-button
 * press raycasts from the camera named CameraName, and a hit on an object carrying a DraggableItem
 * starts a drag and tells the HUD about the piece. The drag is held in static fields shared by
 * every instance. While the button stays down the item gets MouseDrag each frame, and release ends
 * the drag. Outside the editor, touches are gathered and passed one at a time to subclass hooks
 * unless a screen that isn't allowed is showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Domain;
using Services;

public class MobileMouseClick : BaseBehaviour {
	public static GameObject dragObject = null;
	public static DraggableItem dragComp = null;
	/// <summary>
	/// Found by name on the first press and then cached; while it can't be found, presses are
	/// ignored and the lookup is tried again on the next press.
	/// </summary>
	Camera cam = null;
    protected IScreenService ss;
	public string CameraName = "Piece";
    protected IList<KeyCode> _touchedList = new List<KeyCode>();
    protected IList<KeyCode> _prevTouchedList = new List<KeyCode>();

    protected string[] allowedScreens = new string[]{"Tutorial"};



	void Update(){
		InnerHandleMouse ();

		if (!Application.isEditor) {
			HandleTouches ();
		}
	}

	public void OnMouseRelease() {
		DraggableItem oldDragComp = dragComp;
		// The statics are cleared before MouseUp runs, so code reached from MouseUp already sees
		// no drag in progress.
		dragComp = null;
		dragObject = null;

		if (oldDragComp != null) {
			oldDragComp.MouseUp();
			// HUD shows unit info
			gs.Dispatch ("HUD", new EventData("piece", oldDragComp.dataObject));
            gs.Dispatch("HUD", new EventData("team", string.Empty));
		}
	}

	public virtual void InnerHandleMouse() {

		if (Input.GetMouseButtonDown(0)){
			if (cam == null){
                cam = ObjScreenUtils.GetCamera(CameraName);
                if (cam == null) {
                    return;
                }
			}

			RaycastHit hit;
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			// On a miss hit.collider stays null, so the test below acts as the hit check;
			// colliders farther than 1000 units are not hit.
			Physics.Raycast(ray, out hit, 1000f);

			if (hit.collider != null){
				dragObject = hit.collider.gameObject;
				if (dragObject != null){
					dragComp = GameObjectUtils.GetComponentNamed<DraggableItem>(dragObject, string.Empty);
					if (dragComp == null){
						dragObject = null;
						return;
					}

					dragComp.MouseDown();
					gs.Dispatch("HUD", new EventData("piece", dragComp.dataObject));
                    gs.Dispatch("HUD", new EventData("team", string.Empty));
				}
				else {
					dragComp = null;
					dragObject = null;
				}
			}
			else {
				dragObject = null;
				dragComp = null;
			}

		} else if (Input.GetMouseButtonUp(0)) {
			OnMouseRelease();
			return;

		} else if (dragObject != null && dragComp != null) {
			//Drag hit
			dragComp.MouseDrag();
		}
	}



	
	public void HandleTouches() {
        IList<Vector2> touches = new List<Vector2>();
        for (int i=0; i<Input.touchCount; i++) {
            touches.Add(Input.touches[i].position);
        }
        HandleTouchList(touches);
	}

	protected void HandleTouchList(IList<Vector2> list) {
        if (list == null) {
            list = new List<Vector2>();
        }
        
        // The list from the previous call is kept in _prevTouchedList before a fresh one is
        // started, so subclass hooks can see both.
        _prevTouchedList = _touchedList;
		_touchedList = new List<KeyCode> ();
        int screenCount = 0;

        // make sure no other screen showing, ignore unless allowedScreens
        if (ss == null && gs.fact != null) {
            ss = gs.fact.GetInstance<IScreenService>();
        }
        if (ss != null) {
            System.Collections.Generic.IList<object> shownNames = ss.GetShownScreens (gs);
            if (shownNames != null) {
                for (int i=0; i<shownNames.Count; i++){
                    ScreenStackItem<GameObject> item = shownNames[i] as ScreenStackItem<GameObject>;
                    if (item == null){
                        continue;
                    }
                    GameObject go = item.Screen;
                    if (go == null) {
                        continue;
                    }
                    string nm = go.name;

                    bool skip = false;
                    if (allowedScreens != null) {
                        for (int j=0; j<allowedScreens.Length; j++) {
                            // Screens named in allowedScreens, such as Tutorial, do not block
                            // touches, but any other shown screen does.
                            if (nm == allowedScreens[j]) {
                                skip = true;
                                break;
                            }
                        }
                    }
                    if (skip) {
                        continue;
                    }

                    screenCount += 1;
                }
            }
        }
        // With a blocking screen or no touches no per-touch hook runs, but
        // AfterHandleTouchCommands still runs with an empty key list.
        if (screenCount < 1 && list != null) {
            foreach (Vector2 pos in list) {
                HandleOneTouchCommand(pos, _touchedList, list);
            }
	    }

        AfterHandleTouchCommands(_touchedList, list);
	}

    protected virtual void HandleOneTouchCommand(Vector2 pos, IList<KeyCode> tlist, IList<Vector2> touches) {
    }

    protected virtual void AfterHandleTouchCommands(IList<KeyCode> tlist, IList<Vector2> touches) {
    }
}
