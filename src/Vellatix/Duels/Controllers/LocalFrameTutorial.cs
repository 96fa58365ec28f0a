/*
 * Holds one frame's tutorial progress as a map from step name to a completed flag, tied to that
 * frame's step definitions in info. Decode and Encode round-trip the map under the "steps" key so
 * LocalTutorialController can save and reload a list of these. A frame counts as done only when
 * every step listed in info.frameSteps is marked true.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
  public class LocalFrameTutorial : JsonInfoContainer<LocalTutorialFrameInfo> {

    public IDictionary<string, object> steps;

    public LocalFrameTutorial() {
      if (steps == null) {
        steps = new Dictionary<string, object>();
      }
    }

    public LocalFrameTutorial(LocalTutorialFrameInfo info) {
      if (steps == null) {
        steps = new Dictionary<string, object>();
      }
      this.info = info;
    }

    public override void Decode(IDictionary<string, object> data) {
      base.Decode(data);
      // A missing "steps" key falls back to an empty map, so later lookups never see null.
      steps = JsonValuesUtils.GetChild<IDictionary<string, object>>(data, "steps", new Dictionary<string, object>());
    }

    public override void Encode(IDictionary<string, object> data) {
      base.Encode(data);
      ArrayUtils.AddOrSet(data, "steps", steps);
    }

    public bool isCompleted {
      get {
        // After the first step reads false, later steps are skipped and the result stays false; an
        // empty frameSteps array yields true.
        bool isCompleted = true;
        foreach (var step in info.frameSteps) {
          if (isCompleted) {
            isCompleted = JsonValuesUtils.GetBool(steps, step.name, false);
          }
        }
        return isCompleted;
      }
    }

    public void CompleteStep(LocalTutorialFrameBaseStepInfo step) {
      ArrayUtils.AddOrSet(steps, step.name, true);
    }

    public bool IsStepCompleted(LocalTutorialFrameBaseStepInfo step) {
      return JsonValuesUtils.GetBool(steps, step.name, false);
    }
  }
}
