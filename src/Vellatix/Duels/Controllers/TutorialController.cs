/*
 * Holds the onboarding tutorial's data and progress. Tutorial reads an index, three scripted
 * battles and a crate from JSON, and TutorialBattle adds a crate reward read when changes are
 * applied. TutorialController exposes the App's current tutorial, treating null as no active
 * tutorial. It also keeps a step counter that starts at 0 and only moves forward through NextStep.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
  public class Tutorial
  {
    public int index;
    public TutorialBattle battle1;
    public TutorialBattle battle2;
    public TutorialBattle battle3;
    public Crate crate;
    public CharacterPart chosenPart;

    public Tutorial(IDictionary<string, object> data)
    {
      index = JsonValuesUtils.GetInt32(data, "index", 0);
      // A missing battle entry passes null on to the TutorialBattle constructor.
      battle1 = new TutorialBattle(JsonValuesUtils.GetChild<IDictionary<string, object>>(data, "battle1", null));
      battle2 = new TutorialBattle(JsonValuesUtils.GetChild<IDictionary<string, object>>(data, "battle2", null));
      battle3 = new TutorialBattle(JsonValuesUtils.GetChild<IDictionary<string, object>>(data, "battle3", null));
      crate = JsonCodingUtils.GetDecoding<Crate>(data, "partCrate", null);
    }
  }

  public class TutorialBattle : BaseBattle
  {
    public CrateReward crateReward { get; private set; }

    public TutorialBattle(IDictionary<string, object> data) : base(data)
    {
    }

    public override void ApplyChanges(IDictionary<string, object> json)
    {
      base.ApplyChanges(json);
      crateReward = JsonCodingUtils.GetDecoding<CrateReward>(json, "reward", null);
    }
  }

  public class TutorialController : Singleton<TutorialController>
  {
    /// <summary>
    /// Kept only in memory; nothing here saves or restores it.
    /// </summary>
    private int _step;

    protected override TutorialController GetThis()
    {
      return this;
    }

    public bool isTutorialActive
    {
      get { return App.instance.tutorial != null; }
    }

    public Tutorial tutorial
    {
      get { return App.instance.tutorial; }
    }

    public int step
    {
      get { return _step; }
    }

    public void NextStep()
    {
      _step++;
    }
  }
}
