/*
 * Debug panel that plays battle animations on the current character. Show lazily caches the
 * replacement table, the character's Animator and a runtime override controller built from the
 * default battle controller, then draws one button per battle animation. Pressing a button swaps
 * the clip stored under "Action", applies the overrides and fires the "Action" trigger. The cached
 * animator must exist before the controller block runs, because that block assigns the new
 * controller to it.
 */
using Vellatix;
using Vellatix.Duels;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Cheat panel for playing battle animations on the character
/// </summary>
public class RuntimeToolAnimations : RuntimeToolCharacterBased
{
    ActionAnimationsReplacementInfo _replacements;

    Animator _animator;
    AnimatorOverrideController _controller;

    BattleAnimationInfo[] _allBattleAnimations;
    AnimatorClipOverrides _animatorClipOverrides;

    public override void Show()
    {
        if (_replacements == null)
        {
            _replacements = ActionAnimationsReplacementInfo.instance;
        }

        if (_animator == null)
        {
            var characterView = GetCharacterView();
            _animator = characterView.GetComponentInChildren<Animator>();
        }

        if (_controller == null)
        {
            // The override controller is created once and kept, so the animator keeps it across
            // calls; the snapshot of its overrides is taken right after so later swaps start from
            // the default clips.
            _controller = new AnimatorOverrideController(ActionAnimationsReplacementInfo.instance.battleDefaultController);

            _animator.runtimeAnimatorController = _controller;
            _animatorClipOverrides = new AnimatorClipOverrides(_controller.overridesCount);
            _controller.GetOverrides(_animatorClipOverrides);
        }

        _replacements.battleAnimation.ForEach(info =>
        {
            if (Button(info.name))
            {
                // The change only takes effect once ApplyOverrides pushes the edited list back
                // into the controller; the trigger then starts playback.
                _animatorClipOverrides["Action"] = info.LoadAnimation();
                _controller.ApplyOverrides(_animatorClipOverrides);
                _animator.SetTrigger("Action");
            }
        });
    }

    /// <summary>
    /// Keeps only the override pairs whose original clip matches a clip loaded from
    /// _allBattleAnimations, comparing with Contains against the loaded array, and keeps their
    /// input order.
    /// </summary>
    List<KeyValuePair<AnimationClip, AnimationClip>> GetFightAnimations(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
    {
        var allStrikeAnimations = _allBattleAnimations
            .Select(info => info.animation.LoadAnimation())
            .ToArray();

        var allStrikeAnimationsClips = new List<KeyValuePair<AnimationClip, AnimationClip>>();

        overrides
            .ForEach(kvp =>
            {
                if (allStrikeAnimations.Contains(kvp.Key))
                {
                    allStrikeAnimationsClips.Add(kvp);
                }
            });

        return allStrikeAnimationsClips;
    }
}
