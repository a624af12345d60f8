using UnityEngine;
using System;

using Common;
using Services;
using Domain;

/// <summary>
/// Keeps the whole log in currText, wrapped at LineWidth and trimmed to the last MaxLines lines.
/// </summary>
public class RpgChatWindowHandler : ScreenHandler
{
	#region Member Variables
		
	public const int ChatTextWidth = 400;
	public const int ChatTextHeight = 300;

	public const string ChatLogLabelName = "ChatLogText";
	
	public const int LineWidth = 38;
	public const int MaxLines = 14;
	public const float FontScale = 22f;   // this is what the fonts are defined at 
	
	private GameObject chatLogObj;
	private UILabel chatLogLabel = null;

	protected string currText = string.Empty;
		
	/////////////////////////////////////
	// member functions
	/////////////////////////////////////
	
	#endregion 	
	
	#region Overrides
	
	#region ScreenHandler
	
    /// This is the name that ClientSetupScript uses to show or hide the screen
    public override string GetScreenName()
    {
        return "ChatLog";
    }
    
    public override void ShowData(object obj = null)
    {
    }
    
    
	/// <summary>
	/// Appends with no separator, so callers supply their own newlines.
	/// </summary>
	public void AddChatText(string txt)
	{
		if (string.IsNullOrEmpty(txt))
		    return;
		    
		currText += txt;
		SetChatText(currText);
	}
	
	// The text passed into this function should have NO markup
	public void SetChatText(string txt)
	{
		if (txt == null)
		    txt = string.Empty;
		currText = txt;
		// Wraps at 38-character intervals, replacing a space with a newline.
		currText = StrUtils.InsertCharAtIntervals(currText, LineWidth, ' ', '\n');

        int numLines = 0;
		// Check to see how many new lines were inserted
		for (int i = 0; i < currText.Length; i++) {
			if (currText[i] == '\n') {
				numLines++;
			}
		}
		
		// Drops the oldest line until no more than 14 newlines remain.
		for (; numLines > MaxLines; numLines--) {
			int pos = currText.IndexOf('\n') + 1;
			currText = currText.Substring(pos);
		}
		
        // The label is looked up lazily. If the UI root is not present yet, the text is still kept
        // in currText for the next call.
        if (chatLogObj == null) {
            chatLogObj = GameObjectUtils.FindSingleton("UIRootChatLog");
            
            if (chatLogObj == null)
                return;
        }
        
		if (chatLogLabel == null) {
			chatLogLabel = GameObjectUtils.GetComponentNamed<UILabel>(chatLogObj, ChatLogLabelName);
			if (chatLogLabel == null)
			    return;
		}
		
        chatLogLabel.text = currText;
	}
	
	#endregion ScreenHandler
	
	
	#endregion
}
