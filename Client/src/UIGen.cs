using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using Common;
using Domain;

/// <summary>
/// Genenerator data
/// </summary>
public class GenScreenData
{
    /// <summary>
    /// Used only by code outside this file; screen lists below use ScreenGenData.
    /// </summary>
    public string ScreenName = string.Empty;
    public string ClassName = "Default";
    public string HeaderName = string.Empty;
}

/// <summary>
/// Screen generator data
/// </summary>
public class ScreenGenData
{
    /// <summary>
    /// One entry of the screen list. "Default" class means the class name is built from the game
    /// prefix and screen name; an empty header means the header comes from the screen name.
    /// </summary>
    public string ScreenName = string.Empty;
    public string ClassName = "Default";
    public string HeaderName = string.Empty;
}

/// <summary>
/// Generator of screens
/// </summary>
public class GenUIList
{
    /// <summary>
    /// Constructor
    /// </summary>
    public GenUIList()
    {
    }

    /// <summary>
    /// Method to get generator list
    /// </summary>
    public virtual IList<ScreenGenData> GetGenList(GameState gs)
    {
        // Return an empty list (abstract value)
        return new List<ScreenGenData>();
    }

    /// <summary>
    /// Method to add to list
    /// </summary>
    public void AddGenItem(
        IList<ScreenGenData> list,
        string screenName,
        string className = "Default",
        string headerName = "None",
        bool addAtFront = false)
    {
        // Make sure we have a list
        if ((list == null) || (string.IsNullOrEmpty(screenName)))
            return;

        // Make sure we remove duplicates
        RemoveGenItem(list, screenName);

        // Any entry with the same screen name was removed first, so each name appears at most once
        // after this call.
        ScreenGenData genData = new ScreenGenData();
        genData.ScreenName = screenName;
        genData.ClassName = className;
        genData.HeaderName = headerName;

        // Front insertion makes this screen be created first, before earlier entries.
        if (addAtFront)
            list.Insert(0, genData);
        else
            list.Add(genData);
    }


    /// <summary>
    /// Method to remove item from list
    /// </summary>
    public void RemoveGenItem(
        IList<ScreenGenData> list,
        string screenName)
    {
        // No list or empty name means nothing to remove.
        if ((list == null) || (string.IsNullOrEmpty(screenName)))
            return;

        // For-each loop
        foreach (ScreenGenData genData in list)
        {
            // Only the first match is removed; breaking out right away also stops the foreach from
            // going on after the list has been changed.
            if (genData.ScreenName == screenName)
            {
                list.Remove(genData);
                break;
            }
        }
    }
}

/// <summary>
/// Generator of screens
/// </summary>
public class UIGen
{
    /// <summary>
    /// Constructor
    /// </summary>
    public UIGen()
    {
        // Do nothing
    }

    /// <summary>
    /// Method to generate screens
    /// </summary>
    public void CreateUIScreens(
        GameState gs)
    {
        // Make sure game state is not null
        if ((gs == null) || (gs.settings == null))
            return;

        // Create the generator list class
        string genClass = gs.settings.Find("GamePrefix") + "GenUIList";

        // Try to use reflection to instantiate the action handler object
        GenUIList genUIList = null;
        // Types are looked up only in the assembly that holds GenUIList, by full name, so
        // generator classes must be in that assembly and in no namespace.
        Assembly assembly = typeof(GenUIList).Assembly;
        Type type = null;
        try
        {
            // The list class is named from the GamePrefix setting plus "GenUIList"; if no such
            // type exists, no screens are created.
            type = assembly.GetType(genClass);
            if (type != null)
            {
                // A type that is not a GenUIList gives null here and also stops screen creation.
                genUIList = Activator.CreateInstance(type) as GenUIList;
            }
        }
        catch (Exception ex)
        {
            // A constructor that throws is logged, and the method then returns because the list
            // stays null.
            gs.Log("Failed to create UI list: " + ex.Message);
        }

        // Make sure we created an UI list class.
        if (genUIList == null)
            return;

        // Get the generator list
        IList<ScreenGenData> genDataList = genUIList.GetGenList(gs);

        // Make sure we have a generator list
        if (genDataList == null)
            return;

        // Get the layer name to use
        string layerName = gs.settings.Find("UILayerName");

        // For-each loop
        foreach (ScreenGenData genData in genDataList)
        {
            // Make sure we have a valid screen name
            if (string.IsNullOrEmpty(genData.ScreenName))
                continue;

            // Get the screen name
            string screenName = genData.ScreenName;

            // Get the class name
            string className = genData.ClassName;

            // Get the header name
            string headerName = genData.HeaderName;

            // Check if header name is not valid
            if (string.IsNullOrEmpty(headerName))
            {
                // Just use the screen name
                headerName = StrUtils.SplitOnCaps(screenName);
            }

            // Check if we use the default class name
            string lowerClassName = className.ToLower();
            // The class-name check ignores case. With the default, the game-specific class prefix
            // + "UIGen" + screen name is tried first.
            if (className.ToLower() == "default")
            {
                // Create a class string
                className = gs.settings.Find("GamePrefix") + "UIGen" + screenName;
            }

            // Our object
            BaseUIGen uiGen = null;

            // Use the class name
            try
            {
                // type is reused from the list lookup, so it must be set again for every screen.
                type = assembly.GetType(className);
                if (type != null)
                {
                    uiGen = Activator.CreateInstance(type) as BaseUIGen;
                }
            }
            catch (Exception ex)
            {
                gs.Log("Bad UI Gen: " + ex.Message);
            }

            // Check if we failed to create and no class name was provided.
            if ((uiGen == null) && (lowerClassName == "default"))
            {
                // Check for base to create
                try
                {
                    // The BaseUIGen fallback is tried only when the class name was the default,
                    // never when a class name was given.
                    type = assembly.GetType("BaseUIGen" + screenName);
                    if (type != null)
                    {
                        uiGen = Activator.CreateInstance(type) as BaseUIGen;
                    }
                }
                catch (Exception ex)
                {
                    gs.Log("Bad UI Gen: " + ex.Message);
                }
            }

            // Make sure we have the generator
            if (uiGen == null)
            {
                // A screen that cannot be built is logged and skipped; the other screens are still
                // created.
                gs.Log("Failed to instantiate: " + className + " to create " + screenName + " UI");
                continue;
            }

            // Create the user interface
            uiGen.CreateUI(
                gs,
                string.Empty + screenName,
                headerName,
                BaseUIGen.DefaultUIWidth,
                BaseUIGen.DefaultUIHeight,
                layerName);
        }
    }
}
