/*
 * Overrides AddMessage with an empty body, so overlay messages added through this queue are
 * discarded.
 */
using Domain;
using Services;

public class VhorseOverlayMessageQueue : RpgOverlayMessageQueue {
    public override void AddMessage(GameState gs, string txt, string type = "") { }
}
