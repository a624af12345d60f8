using System;
using System.Collections.Generic;
using UnityEngine;
using Domain;

/// <summary>
/// Class for tabbing between UI Input controls
/// </summary>
public class TabInputAccelerator : BaseBehaviour
{
    /// <summary>
    /// Set nowhere in this class, so it is always false and the check below never returns early.
    /// </summary>
    private bool isPressingKey = false;

	//Use this for initialization
	void Start ()
	{
		// Do nothing
	}
	
	// Update is called once per frame
	void Update ()
	{
        // GetKeyDown is true only on the frame the key goes down, so each press moves focus once.
        bool buttonPush = false;
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            buttonPush = true;
        }

        if (buttonPush == false)
        {
            isPressingKey = false;
            return;
        }

        // Check if we are trying to press key and we have already pressed it
        if (isPressingKey)
            return;

        // Get the game object root.
        GameObject root = GameObjectUtils.GetRoot(gameObject);
        // All inputs under the root are searched, so inputs on other screens under the same root
        // are also in the Tab order.
        if (root == null)
            return;

        // Get all of the input controls
        IList<UIInput> uiInputList = GameObjectUtils.GetComponents<UIInput>(root);
        // No inputs means Tab does nothing.
        if ((uiInputList == null) || (uiInputList.Count < 1))
            return;

        // We use this for previous selected object
        int selectedObjectIndex = -1;
        UIInput selectedInput = null;

        // Find the currently selected input
        for (int ii = 0; ii < uiInputList.Count; ii++)
        {
            GameObject uiInput = uiInputList[ii].gameObject;
            // If several inputs match, the last one found wins; if none is selected the index
            // stays -1.
            if (UICamera.selectedObject == uiInput)
            {
                selectedObjectIndex = ii;
            }
        }

        // Check if we only have 1 input and we already have it selected.
        if ((uiInputList.Count == 1) && (selectedObjectIndex >= 0))
            return;

        // Increment index by 1
        selectedObjectIndex++;
        // Adding one and wrapping: from index 2 of 3 focus goes to 0; from -1 (nothing selected)
        // it goes to 0.
        selectedObjectIndex %= uiInputList.Count;

        // Get selected control
        selectedInput = uiInputList[selectedObjectIndex];
        if (selectedInput != null)
        {
            // Select the control
            selectedInput.selected = true;
        }
	}
}
