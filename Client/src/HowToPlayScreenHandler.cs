/*
 * Supplies the help text from the "HelpText" data setting to the string-paging base class, with a
 * line width of 27. It returns an empty string when there is no data.
 */
using Domain;

public class HowToPlayScreenHandler : StringPageScreenHandler
{
    public HowToPlayScreenHandler ()
    {
    }

    public override string GetScreenName()
    {
        return "Help";
    }

    protected override string GetDataString()
    {
        if (gs == null || gs.data == null)
        {
           return string.Empty; 
        }

        return gs.data.GetSetting("HelpText");
    }

    protected override int GetLineWidth()
    {
        return 27;
    }
}
