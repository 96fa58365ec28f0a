/*
 * List of animation clip override pairs that can be addressed by the original clip's name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
	public class AnimatorClipOverrides : List<KeyValuePair<AnimationClip, AnimationClip>>
	{
		public AnimatorClipOverrides(int capacity) : base(capacity)
		{
		}

		public AnimationClip this[string name]
		{
			// Returns null when no original clip has that name, because Find then yields a default
			// pair.
			get { return Find(o => o.Key.name == name).Value; }
			set
			{
				// An unknown name leaves the list unchanged; a match keeps its original clip and
				// swaps only the override.
				int index = FindIndex(o => o.Key.name == name);
				if (index != -1)
				{
					this[index] = new KeyValuePair<AnimationClip, AnimationClip>(this[index].Key, value);
				}
			}
		}
	}
}
