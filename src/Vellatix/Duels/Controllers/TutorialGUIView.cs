/*
 * Binds the scripted onboarding tutorial to the UI. The IsStepN flags tell bound elements which
 * step is current, from IsStep1 at counter 0 to IsStep16 at counter 15. NextStep advances
 * TutorialController, refreshes bindings and runs scene or screen changes tied to certain steps.
 * The final stage is name entry: SetupName stores the text, and AcceptName either shows an error
 * or finishes the tutorial with that name.
 */
namespace Vellatix.Duels
{
  public class TutorialGUIView : GUIView
  {
    private string _name;
    /// <summary>
    /// Stays empty until AcceptName rejects a name; bound UI reads it through nameSetupError.
    /// </summary>
    private string _nameSetupError = string.Empty;

    /// <summary>
    /// Each IsStepN is true only while the counter equals N - 1.
    /// </summary>
    public bool IsStep1
    {
      get
      {
        return TutorialController.instance.step == 0;
      }
    }

    public bool IsStep2
    {
      get
      {
        return TutorialController.instance.step == 1;
      }
    }

    public bool IsStep3
    {
      get
      {
        return TutorialController.instance.step == 2;
      }
    }

    public bool IsStep4
    {
      get
      {
        return TutorialController.instance.step == 3;
      }
    }

    public bool IsStep5
    {
      get
      {
        return TutorialController.instance.step == 4;
      }
    }

    public bool IsStep6
    {
      get
      {
        return TutorialController.instance.step == 5;
      }
    }

    public bool IsStep7
    {
      get
      {
        return TutorialController.instance.step == 6;
      }
    }

    public bool IsStep8
    {
      get
      {
        return TutorialController.instance.step == 7;
      }
    }

    public bool IsStep9
    {
      get
      {
        return TutorialController.instance.step == 8;
      }
    }

    public bool IsStep10
    {
      get
      {
        return TutorialController.instance.step == 9;
      }
    }

    public bool IsStep11
    {
      get
      {
        return TutorialController.instance.step == 10;
      }
    }

    public bool IsStep12
    {
      get
      {
        return TutorialController.instance.step == 11;
      }
    }

    public bool IsStep13
    {
      get
      {
        return TutorialController.instance.step == 12;
      }
    }

    public bool IsStep14
    {
      get
      {
        return TutorialController.instance.step == 13;
      }
    }

    public bool IsStep15
    {
      get
      {
        return TutorialController.instance.step == 14;
      }
    }

    public bool IsStep16
    {
      get
      {
        return TutorialController.instance.step == 15;
      }
    }

    public string nameSetupError
    {
      get { return _nameSetupError; }
    }

    private Tutorial tutorial
    {
      get { return TutorialController.instance.tutorial; }
    }

    public void NextStep()
    {
      TutorialController.instance.NextStep();
      // Bindings refresh before the custom actions run, so the UI already reflects the new step
      // when a scene or screen change begins.
      OnBehaviourUpdated();
      CheckForTutorialCustomActions();
    }

    private void CheckForTutorialCustomActions()
    {
      // Checks the counter after the increment; the second NextStep from 0 lands on 2, loads the
      // first battle's location, and shows its versus screen once loaded.
      if (TutorialController.instance.step == 2)
      {
        SceneLoader.instance.LoadBattle(TutorialController.instance.tutorial.battle1.location, delegate {
          GUIGame.instance.ShowVersusScreen(BattleOpponentsPair.FromBattle(TutorialController.instance.tutorial.battle1));
        });
      }
      else if (TutorialController.instance.step == 6)
      {
        GUIGame.instance.MainMenus();
      }
      else if (TutorialController.instance.step == 7)
      {
        // Step 7 gives the profile the second battle's crate reward as unclaimed; step 10 clears
        // it and shows the tutorial crate screen instead.
        App.instance.profile.unclaimedReward = TutorialController.instance.tutorial.battle2.crateReward;
      }
      else if (TutorialController.instance.step == 10)
      {
        App.instance.profile.unclaimedReward = null;
        GUIGame.instance.ShowTutorialCrateScreen(TutorialController.instance.tutorial.crate);
      }
    }

    public void SetupName(string name)
    {
      _name = name;
    }

    public void AcceptName()
    {
      if (string.IsNullOrEmpty(_name))
      {
        _nameSetupError = "Empty name not allowed";
        OnBehaviourUpdated();
      }
      else if (_name.Length <= 3)
      {
        _nameSetupError = "Name should contain at least 4 chars";
        OnBehaviourUpdated();
      }
      else
      {
        // The success path skips OnBehaviourUpdated and passes the name straight to App.
        App.instance.CompleteTutorial(_name);
      }
    }
  }
}
