using UnityEngine;
using Common;
using Domain;
using Domain.Rpg;

/// <summary>
/// The icon of an item on the inventory screen; the DraggableUIItem on the same icon drags it.
/// Let go over the backplate of an equip slot, the item is worn in that slot (only a slot of its
/// item type takes it); a worn item let go over a backplate of the bag is taken off. The change is
/// made here, sent to the zone's server (whose answer goes to the log) and the screen is shown
/// anew.
/// </summary>
public class InventoryItemHandler : BaseBehaviour
{
    public const string BackplatePrefix = "Backplate";
    public const string EquipSlotBackplatePrefix = "BackplateEquipSlot";

    public Item item;

    public void OnHover(bool isOver)
    {
    }

    public override void OnClick()
    {
    }

    public void OnPress(bool isPressed)
    {
        if (isPressed || item == null || gs.fact == null || gs.data == null)
        {
            return;
        }
        RpgCharacter ch = gs.ch as RpgCharacter;
        RpgInventoryScreenHandler screen = GameObjectUtils.FindInParents<RpgInventoryScreenHandler>(gameObject);
        GameObject backplate = BackplateUnderMouse();
        if (ch == null || screen == null || backplate == null)
        {
            return;
        }
        Inventory inv = ch.GetItems();
        Item worn = inv.GetEquipById(gs, ch, item.Id);
        Command comm = new Command();
        comm.SetVar("itemid", item.Id);
        if (backplate.name.StartsWith(EquipSlotBackplatePrefix))
        {
            int slotId = 0;
            int.TryParse(backplate.name.Substring(EquipSlotBackplatePrefix.Length), out slotId);
            if (worn != null && worn.EquipSlotId == slotId)
            {
                return;
            }
            if (!inv.EquipItem(gs, ch, item.Id, slotId))
            {
                EquipSlot slot = gs.data.Get<EquipSlot>(slotId);
                gs.Message(item.Name + " can't be worn " + (slot != null ? "on the " + StrUtils.SplitOnCaps(slot.Name) : "there"));
                return;
            }
            comm.Name = "EquipItem";
            comm.SetVar("slotid", slotId.ToString());
        }
        else
        {
            if (worn == null || !inv.UnequipItem(gs, ch, item.Id))
            {
                return;
            }
            comm.Name = "UnequipItem";
        }
        RealtimeClient.SendCommand(comm);
        screen.ShowData();
    }

    /// <summary>
    /// The backplate beside this icon whose square holds the mouse, as the UI camera shows it.
    /// </summary>
    private GameObject BackplateUnderMouse()
    {
        Transform cont = transform.parent;
        Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
        if (cont == null || cam == null)
        {
            return null;
        }
        Vector3 mouse = Input.mousePosition;
        foreach (Transform child in cont)
        {
            if (!child.gameObject.activeSelf || !child.name.StartsWith(BackplatePrefix))
            {
                continue;
            }
            Vector3 a = cam.WorldToScreenPoint(child.TransformPoint(new Vector3(-0.5f, -0.5f, 0f)));
            Vector3 b = cam.WorldToScreenPoint(child.TransformPoint(new Vector3(0.5f, 0.5f, 0f)));
            if (mouse.x >= Mathf.Min(a.x, b.x) && mouse.x <= Mathf.Max(a.x, b.x) && mouse.y >= Mathf.Min(a.y, b.y) && mouse.y <= Mathf.Max(a.y, b.y))
            {
                return child.gameObject;
            }
        }
        return null;
    }
}
