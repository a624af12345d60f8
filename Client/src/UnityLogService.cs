#region

using System.Collections.Generic;
using Domain;
using Services;
using UnityEngine.Analytics;

#endregion

/// <summary>
/// Unity-side log service. Every override returns without logging unless IsInitialized passes, and
/// then defers to the base ClientLogService.
/// </summary>
public class UnityLogService : ClientLogService
{
  #region Constructors

  public UnityLogService(IRepositoryFactory repoFactIn) : base(repoFactIn)
  {
  }

  /// <summary>
  /// Is service initialized in client ready to log on to third-party reporting service?
  /// </summary>
  /// <param name="gs">Game state info.</param>
  /// <returns>Return true if configured for client side perisistence.</returns>
  private bool IsInitialized(GameState gs)
  {
    if (_isInitialized)
    {
      return true;
    }

    if (gs == null || gs.settings == null)
    {
      return false;
    }

    var key = gs.settings.Find("UnityProjectId");
    if (string.IsNullOrEmpty(key))
    {
      return false;
    }

    return true;
  }

  #endregion         
  #region Methods
    
  /// <summary>
  /// Add a log record that user has taken an action (or is losing interest).
  /// </summary>
  /// <param name='gs'>Game state</param>
  /// <param name='action'>Action or state being recorded.</param>
  /// <param name="val">Action value or substate.</param>
  /// <param name="actionvalIsPartition">If true, then record customevent call should put the action and actionval as a partition.</param>
  /// <param name='immediateWrite'>If true, then write now instead of batching.</param>
  public override void AddPlayerActionLog(
    GameState gs,
    string action,
    string val,
    bool actionvalIsPartition = false,
    bool immediateWrite = false)
  {
    // Without the Unity project id nothing is logged, including the base service's local and BD
    // records.
    if (!IsInitialized(gs))
    {
      return;
    }
    
    // 1) runs the inner (host-independent) service
    //  it writes to the local log and the BD.
    base.AddPlayerActionLog(gs, action, val, actionvalIsPartition, immediateWrite);

    // Analytics are sent only when both a user and a character are present; the base log above has
    // already run either way.
    if (gs.user != null && gs.ch != null)
    {

      // 2) set the user id to the same id as the BD:
      Analytics.SetUserId(gs.user.Id);

      // 3) Does a CustomEvent with the standard properties with the eventname=action and the action val.
      // ref:  http://docs.unity3d.com/Documentation/Manual/UnityAnalyticsCustomEvents.html
      var props = new Dictionary<string, object>();

      // Each property value is stored as a string, so the event carries text and not numbers.
      var cs = gs.fact.GetInstance<CurrencyService>();
      props["Money"] = cs.GetQuantity(gs, (int) StandardCurrency.Money).ToString();
      props["Tokens"] = cs.GetQuantity(gs, (int) StandardCurrency.Tokens).ToString();
      props["Level"] = gs.ch.Level.ToString();
      props["LoginTimes"] = gs.user.LoginTimes.ToString();
      props["LoginDays"] = gs.user.LoginDays.ToString();
      props["DailyBonusDays"] = gs.user.DailyBonusDays.ToString();
      props["ActionVal"] = val;

      // TotalSpend is added only when purchases and data are present. Without them the key is
      // absent, which is not the same as "0".
      if (gs.user.MonetizationItemsBought != null && gs.data != null)
      {
        long totSpend = 0;
        foreach (var x in gs.user.MonetizationItemsBought)
        {
          // Bought items whose id has no MonetizationItem in data are skipped and add nothing.
          var mti = gs.data.Get<MonetizationItem>(x.MonetizationItemId);
          if (mti != null)
          {
            totSpend += mti.RealMoneyCost;
            // Each matched item adds one on top of its RealMoneyCost before the sum is divided.
            totSpend += 1;
          }
        }
        // Integer division truncates. For example, costs 499 and 199 give 499+1+199+1 = 700, and
        // 700 / 100 = 7.
        totSpend /= 100;

        props["TotalSpend"] = totSpend.ToString();
      }

      // The event name is the action string itself, so every distinct action becomes its own
      // custom event.
      var result = Analytics.CustomEvent(action, props);
      UnityEngine.Debug.Log("Analytics result for " + action + " -- " + val + " is " + result);
    }
    
  }

  public override void ExternalLog(
    GameState gs,
    int etype,
    int ekey,
    long quant,
    int currencyTypeId,
    long currencyPrice,
    string action,
    bool immediateWrite = false)
  {
    // Uses the same initialization gate as AddPlayerActionLog, so external logs are dropped until
    // the project id is set.
    if (!IsInitialized(gs))
    {
      return;
    }
    
    base.ExternalLog(gs, etype, ekey, quant, currencyTypeId, currencyPrice, action, immediateWrite);
  }
  
  public override void InternalLog(
    GameState gs,
    int etype,
    int ekey,
    long quant,
    int currencyTypeId,
    long currencyPrice,
    string action,
    bool immediateWrite = false)
  {
    // Uses the same initialization gate, so internal logs are also dropped until the project id is
    // set.
    if (!IsInitialized(gs))
    {
      return;
    }
    
    base.InternalLog(gs, etype, ekey, quant, currencyTypeId, currencyPrice, action, immediateWrite);
  }

  #endregion

  #region Fields

  private bool _isInitialized;

  #endregion
}
