/*
 * Builds the guild detail window on the base window, with a close button and a
 * VhorseGuildShowScreenHandler component. Below a red error label and a top name label come rows
 * for owner, members and applications, each pairing a left-aligned label with a button at a shared
 * x. These rows step down 60 units at a time from y 250. A bank input and a message input follow,
 * with Apply, Deposit and Withdraw buttons stacked on the right. Every button passes the same
 * handler name.
 */
using UnityEngine;

using Domain;

public class VhorseUIGenGuildShow : BaseUIGen {
	// constructors
	public VhorseUIGenGuildShow() {}
	
	// public static methods
    public override GameObject CreateUI(GameState gs,
                                        string name,
                                        string header,
                                        float width,
                                        float height,
                                        string layerName = "",
                                        UIWidget.Pivot headerPivot = UIWidget.Pivot.Center) {
        if ((gs == null) || string.IsNullOrEmpty(name)) {
            return null;
        }
		// create the UI
		GameObject uiObj = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
        if (uiObj == null) {
            return null;
        }
        GameObject panel = UITools.GetPanel(uiObj);
        if (panel == null) {
            return null;
        }

        UIFactory uiFactory = new UIFactory();
        GameObject temp = null;

        // add buttons
		AddCloseButton(gs, uiObj);

        uiObj.AddComponent<VhorseGuildShowScreenHandler>();

        // The error label starts with the text "Error". If it cannot be created, the window
        // returns with just the close button and handler.
        temp = uiFactory.Create(gs, "Label", uiObj, "ErrorText", new Rect(0f, -280f, 500, 30), "Error", string.Empty, string.Empty, Color.red);
        if (temp == null) {
            return uiObj;
        }

        temp = uiFactory.Create(gs, "Label", uiObj, "NameText", new Rect(0f, 250f, 500, 30), "Name", string.Empty, "40");

        float membersx = -250f;
        float posY = 250;

        float posYskip = 60;

        // The first row lands at y 190 and later rows at 130 and 70. Two further steps skip a row,
        // so the bank/message row sits at y -50.
        posY -= posYskip;

        float buttonWidth = 120;
        float buttonHeight = 40;
        // buttonX = -250 + 120 / 2 - 15 = -205. This is the x shared by the Owner button and both
        // Show buttons.
        float buttonX = membersx + buttonWidth / 2 - 15;
        temp = uiFactory.Create(gs, "Button", uiObj, "OwnerButton", new Rect(buttonX, posY, buttonWidth, buttonHeight), "Owner", "VhorseGuildShowButtonHandler");

        temp = uiFactory.Create(gs, "Label", uiObj, "OwnerText", new Rect(-100f, posY, 500, 30), "Owner", string.Empty, "left");

        posY -= posYskip;

        temp = uiFactory.Create(gs, "Label", uiObj, "MembersText", new Rect(-100f, posY, 500, 30), "Members", string.Empty, "left");
        temp = uiFactory.Create(gs, "Button", uiObj, "MembersButton", new Rect(buttonX, posY, buttonWidth, buttonHeight), "Show", "VhorseGuildShowButtonHandler");

        posY -= posYskip;

        temp = uiFactory.Create(gs, "Label", uiObj, "ApplicationsText", new Rect(-100f, posY, 500, 30), "Applications", string.Empty, "left");
        temp = uiFactory.Create(gs, "Button", uiObj, "ApplicationsButton", new Rect(buttonX, posY, buttonWidth, buttonHeight), "Show", "VhorseGuildShowButtonHandler");

        posY -= posYskip;

        posY -= posYskip;

        float bankX = -250;
        temp = uiFactory.Create(gs, "Label", uiObj, "BankText", new Rect(bankX, posY, 350, 30), "Bank: ", string.Empty, "left");
        // The bank input starts with the text "0" and is 120 by 40, centred at x 40.
        temp = uiFactory.Create(gs, "Input", uiObj, "BankInput", new Rect(40, posY, buttonWidth, buttonHeight), "0");

        temp = uiFactory.Create(gs, "Label", uiObj, "ApplyText", new Rect(bankX, posY, 350, 30), "Message: ", string.Empty, "left");
        temp = uiFactory.Create(gs, "Input", uiObj, "ApplyInput", new Rect(-10, posY, buttonWidth + 120, buttonHeight));

        float applyWidth = 400;

        // The action column sits at x -205 + 400 = 195. Deposit is placed 25 above the row
        // (buttonHeight / 2 + 5) and Withdraw 25 below it.
        temp = uiFactory.Create(gs, "Button", uiObj, "ApplyButton", new Rect(buttonX + applyWidth, posY, buttonWidth, buttonHeight), "Apply", "VhorseGuildShowButtonHandler");
        temp = uiFactory.Create(gs, "Button", uiObj, "DepositButton", new Rect(buttonX + applyWidth, posY + buttonHeight / 2 + 5, buttonWidth, buttonHeight), "Deposit", "VhorseGuildShowButtonHandler");
        temp = uiFactory.Create(gs, "Button", uiObj, "WithdrawButton", new Rect(buttonX + applyWidth, posY - buttonHeight / 2 - 5, buttonWidth, buttonHeight), "Withdraw", "VhorseGuildShowButtonHandler");

		// return the UI object
		return uiObj;
	}
}
