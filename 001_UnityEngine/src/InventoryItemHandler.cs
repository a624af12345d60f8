using Domain.Rpg;

public class InventoryItemHandler : BaseBehaviour
{
    public Item item;

    public void OnHover(bool isOver)
    {
    }

    public override void OnClick()
    {
    }

}
