/*
 * Fills message-type templates with player, settings and argument values, hands the results to the
 * network service for sharing, and reports shown messages as a command. PostMessageToSocialNetwork
 * looks up the MessageType, expands each argument in place, and then expands every template field
 * of that type with the expanded arguments. ConvertMessageString does each expansion by calling
 * ReplaceString once per placeholder. RecordMessageShown runs the inherited recording and then
 * sends an OnShowMessage command through ClientCommandService.
 */
#region

using System.Collections.Generic;
using Common;
using Domain;
using Services;

#endregion

public class UnityMessageService : MessageService
{
  #region Constructors

  public UnityMessageService()
  {
  }
    
  #endregion         
  #region Methods

  public override void ShowMessageToUser(GameState gs, int messageTypeId, string[] args, string toId)
  {
    if (gs == null || gs.fact == null || gs.user == null || gs.data == null || gs.ch == null || gs.settings == null)
    {
      return;
    }
  }

  public override void PostMessageToSocialNetwork(GameState gs, int messageTypeId, string[] args, string toId)
  {
    if (gs == null || gs.fact == null || gs.user == null || gs.data == null || gs.ch == null || gs.settings == null)
    {
      return;
    }

    if (args == null)
    {
      // An empty array lets argument expansion and the later field expansion run when no arguments
      // are given.
      args = new string[0];
    }

    var mt = gs.data.Get<MessageType>(messageTypeId);
    if (mt == null)
    {
      return;
    }

    if (args != null)
    {
      for (var i = 0; i < args.Length; i++)
      {
        // Results are written back into the caller's array, so later placeholders see earlier
        // expansions: with args[0] = "{arg1}", args[0] receives args[1] as it was before
        // expansion, because index 1 has not been processed yet.
        args[i] = ConvertMessageString(gs, args[i], mt, args);
      }
    }

    var props = new Dictionary<string, string>();
    // Nothing is added to this picture map, so Share always receives it empty.
    var pict = new Dictionary<string, string[]>();

    props["ToId"] = toId;
    props["ActionLink"] = ConvertMessageString(gs, mt.ActionLink, mt, args);
    props["ActionName"] = ConvertMessageString(gs, mt.ActionName, mt, args);
    props["LinkDescription"] = ConvertMessageString(gs, mt.Description, mt, args);
    props["Picture"] = ConvertMessageString(gs, mt.IconUrl, mt, args);
    props["LinkCaption"] = ConvertMessageString(gs, mt.LinkCaption, mt, args);
    props["Link"] = ConvertMessageString(gs, mt.LinkUrl, mt, args);
    props["LinkName"] = ConvertMessageString(gs, mt.Name, mt, args);
    props["Reference"] = ConvertMessageString(gs, mt.RefText, mt, args);

    var ns = gs.fact.GetInstance<INetworkService>();
    // The share result goes to OnShare, which ignores it.
    ns.Share(props, pict, OnShare);
  }

  private void OnShare(string res)
  {
    //do nothing
  }

  public string ConvertMessageString(GameState gs, string txt, MessageType mt, string[] args)
  {
    // If any needed state part is missing, or the text is empty, the template is returned
    // unexpanded.
    if (gs == null || gs.user == null || gs.ch == null || gs.data == null || gs.settings == null || string.IsNullOrEmpty(txt))
    {
      return txt;
    }

    var mtid = 0;
    if (mt != null)
    {
      mtid = mt.Id;
    }

    var mtname = string.Empty;
    if (mt != null && mt.NameId != null)
    {
      mtname = mt.NameId.ToLower();
    }

    // Env is a prefix for environment-specific setting keys: with Env "Dev", {gamename} reads the
    // setting "DevGameName".
    var gamePrefix = gs.settings.Find("GamePrefix");
    var env = gs.settings.Find("Env");

    txt = ReplaceString(txt, "{name}", gs.user.GetNoUnderscoreName());
    txt = ReplaceString(txt, "{gamename}", gs.settings.Find(env + "GameName"));
    txt = ReplaceString(txt, "{himher}", SexUtils.HimHer(gs.user.Sex));
    txt = ReplaceString(txt, "{heshe}", SexUtils.HeShe(gs.user.Sex));
    txt = ReplaceString(txt, "{hisher}", SexUtils.HisHer(gs.user.Sex));
    txt = ReplaceString(txt, "{siteurl}", gs.settings.Find(env + "CanvasPage"));
    txt = ReplaceString(txt, "{arturl}", gs.settings.Find(env + "ArtUrl"));
    txt = ReplaceString(txt, "{gameprefix}", gamePrefix);
    txt = ReplaceString(txt, "{messagetypeid}", mtid.ToString());
    txt = ReplaceString(txt, "{messagetypename}", mtname);
    txt = ReplaceString(txt, "{env}", env);

    if (args != null)
    {
      // Only {arg0} to {arg9} are replaced, and any further arguments are ignored.
      for (var i = 0; i < 10 && i < args.Length; i++)
      {
        txt = ReplaceString(txt, "{arg" + i + "}", args[i]);
      }
    }

    return txt;
  }
    
  /// <summary>
  /// Replace text in source string with specified value.
  /// </summary><returns>
  /// String with replaced text.
  /// </returns>
  /// <param name='txt'>
  /// Source string to replace text in.
  /// </param>
  /// <param name='startStr'>
  /// Start of replacement key with String.Empty in between.
  /// </param>
  /// <param name='endStr'>
  /// The replacement value.
  /// </param>
  protected string ReplaceString(string txt, string startStr, string endStr)
  {
    if (string.IsNullOrEmpty(txt) || string.IsNullOrEmpty(startStr))
    {
      return txt;
    }

    // A null value is swapped for an empty string, so the placeholder is removed from the text.
    if (endStr == null)
    {
      endStr = string.Empty;
    }

    // The match is ordinal and case-sensitive, so "{Name}" is left unchanged.
    txt = txt.Replace(startStr, endStr);

    return txt;
  }

  public override void RecordMessageShown(GameState gs, int messageTypeId)
  {
    // The inherited record runs before the null check, so it receives gs even when gs is null.
    InnerRecordMessageShown(gs, messageTypeId);

    if (gs == null || gs.fact == null)
    {
      return;
    }

    var cds = gs.fact.GetInstance<ClientCommandService>();

    // The command carries the message type id as a string variable.
    var c = new Command();
    c.Name = "OnShowMessage";
    c.SetVar("messagetypeid", messageTypeId.ToString());
    cds.GetData(gs, c, false);
  }

  #endregion
}
