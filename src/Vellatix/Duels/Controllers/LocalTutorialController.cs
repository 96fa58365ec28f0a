/*
 * Tracks which local tutorial steps the player has finished, grouped by GUI form, and keeps that
 * progress in ProfileLocalData. Start loads the saved frames, and a step is mapped to its form
 * through the DB's LocalTutorialFrameInfo entries. CheckFrameTutorial returns that form's progress
 * object, creating it on first use, or null when no frame matches or all its steps are done.
 * CompleteStep marks a step, saves the whole list and raises LocalFrameTutorialStepCompleted so
 * views refresh. Start must run before any lookup, since _localFrameTutorials is only filled
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vellatix.Json;
using Vellatix.Binding;
using Vellatix;
using Vellatix.Duels;

namespace Vellatix.Duels
{
  public class LocalTutorialController : Singleton<LocalTutorialController> {

    /// <summary>
    /// Raised after every CompleteStep call that finds an unfinished frame, even when the step was
    /// already marked.
    /// </summary>
    public static event Action LocalFrameTutorialStepCompleted;

    private static string SAVE_TAG = "tutorial";

    private IDictionary<string, object> _tutorialJson;
    private List<LocalTutorialFrameInfo> _tutorialFrames;
    private List<LocalFrameTutorial> _localFrameTutorials;

    [SerializeField] private LocalTutorialFrameInfo _tutorialInfo;
    [SerializeField] private string _saveTagModificator;

    private string fullSaveTag {
      // With modifier "a" this gives "tutorial.a", so each modifier keeps separate progress.
      get { return string.Format("{0}.{1}", SAVE_TAG, _saveTagModificator); }
    }

    protected override LocalTutorialController GetThis()
    {
      return this;
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void Start() {

      _tutorialJson = ProfileLocalData.instance.GetJson(fullSaveTag);
      if (_tutorialJson == null) {
        _tutorialJson = new Dictionary<string, object>();
      }
      // Each saved entry under "steps" becomes one LocalFrameTutorial, forming the in-memory list
      // that Save writes back.
      _localFrameTutorials = JsonCodingUtils.GetDecodings<LocalFrameTutorial>(_tutorialJson, "steps").ToList<LocalFrameTutorial>();
    }

    public LocalFrameTutorial CheckFrameTutorial(LocalTutorialFrameBaseStepInfo step) {
      return CheckFrameTutorial(GetGUIFormByStep(step));
    }

    public LocalFrameTutorial CheckFrameTutorial(GUIFormInfo frame) {

      if (frame == null) {
        return null;
      }

      // Cached progress is checked first, so marks made since loading are kept rather than
      // replaced by a fresh object.
      LocalFrameTutorial tutorial = _localFrameTutorials.Where(t => t.info.formForCheck == frame).FirstOrDefault<LocalFrameTutorial>();
      if (tutorial == null) {
        LocalTutorialFrameInfo frameInfo = DB.GetItems<LocalTutorialFrameInfo>().Where<LocalTutorialFrameInfo>(t => t.formForCheck == frame).FirstOrDefault<LocalTutorialFrameInfo>();
        if (frameInfo != null) {
          tutorial = new LocalFrameTutorial(frameInfo);
          _localFrameTutorials.Add(tutorial);
        } else {
          return null;
        }
      }

      // A completed frame returns null, so callers treat it like a form with no tutorial;
      // otherwise its info is remembered in _tutorialInfo.
      if (tutorial == null || tutorial.isCompleted) {
        return null;
      } else {
        _tutorialInfo =  tutorial.info;
        return tutorial;
      }
    }

    public void CompleteStep(LocalTutorialFrameBaseStepInfo step) {

      GUIFormInfo frame = GetGUIFormByStep(step);
      LocalFrameTutorial tutorial = CheckFrameTutorial(frame);

      if (tutorial != null) {
        // IsCompleted is false while the previous step is unfinished, so in that case the mark is
        // still written.
        if (step != null && !step.IsCompleted()) {
          tutorial.CompleteStep(step);
        }
        Save();
        CommonUtils.SafeInvoke(LocalFrameTutorialStepCompleted);
      }
    }

    private void Save() {
      // Every frame is encoded into a new dictionary, and the array replaces the "steps" entry in
      // the same shape Start reads.
      ArrayUtils.AddOrSet(_tutorialJson, "steps", _localFrameTutorials.Select<LocalFrameTutorial, Dictionary<string, object>>(t => { var d = new Dictionary<string, object>(); t.Encode(d); return d; }).ToArray());
      ProfileLocalData.instance.Set(fullSaveTag, _tutorialJson);
    }

    public bool IsStepCompleted(LocalTutorialFrameBaseStepInfo stepInfo) {

      LocalFrameTutorial frame = CheckFrameTutorial(GetGUIFormByStep(stepInfo));
      if (frame == null) {
        // Steps with no frame, or whose frame is fully done, report true, so they never hold the
        // UI back.
        return true;
      }

      return frame.IsStepCompleted(stepInfo);
    }

    private GUIFormInfo GetGUIFormByStep(LocalTutorialFrameBaseStepInfo step) {
      // Takes the first DB frame whose step array contains this exact step object; null if none
      // does.
      LocalTutorialFrameInfo frame = DB.GetItems<LocalTutorialFrameInfo>().Where<LocalTutorialFrameInfo>(t => t.frameSteps.Contains<LocalTutorialFrameBaseStepInfo>(step)).FirstOrDefault<LocalTutorialFrameInfo>();
      return frame != null ? frame.formForCheck : null;
    }
  }
}
