/*
 * Class attributes that pass "Render" or "Animation" to DBComponentAttribute, with the type given.
 * Without a type, they default to CharacterPartSkin or AnimationClip.
 */
using System;
using UnityEngine;

namespace Vellatix.Duels {
	[AttributeUsage(AttributeTargets.Class)]
	public class DBItemSkinAttribute : DBComponentAttribute {
		public DBItemSkinAttribute()                : base("Render", typeof(CharacterPartSkin)) { }
		public DBItemSkinAttribute(Type type)       : base("Render", type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class DBAnimationAttribute : DBComponentAttribute {
		public DBAnimationAttribute()                : base("Animation", typeof(AnimationClip)) { }
		public DBAnimationAttribute(Type type)       : base("Animation", type) { }
	}
}
