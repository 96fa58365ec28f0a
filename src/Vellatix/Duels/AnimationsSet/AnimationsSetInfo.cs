/*
 * Database item that maps animation action types to the fight animations a character uses. It
 * holds a serialized list of entries, each pairing a type with an action. Each named property
 * finds the first entry whose type is the same asset the AnimationsDefaults singleton assigns to
 * that role. It returns that entry's action, or null when no entry matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class AnimationsSetInfo : DBItem
    {
        /// <summary>
        /// One row of the set: the role, given as a type asset, and the fight animation to play for
        /// it.
        /// </summary>
        [Serializable]
        public class Action
        {
            public AnimationActionTypeInfo type;
            public AnimationFightActionInfo action;
        }

        [SerializeField]
        private Action[] _actions;

        public IEnumerable<Action> actions { get { return _actions; } }

        /// <summary>
        /// Each getter runs a linear search over every entry on each call. With duplicate types
        /// only the first entry counts. The ?. gives null when no entry has the requested type.
        /// </summary>
        public AnimationFightActionInfo idleMenu { get { return actions.Where(a => a.type == AnimationsDefaults.instance.idleMenu).FirstOrDefault()?.action; } }
        public AnimationFightActionInfo idleFight { get { return actions.Where(a => a.type == AnimationsDefaults.instance.idleFight).FirstOrDefault()?.action; } }

        public AnimationFightActionInfo evadeLeft { get { return actions.Where(a => a.type == AnimationsDefaults.instance.evadeLeft).FirstOrDefault()?.action; } }
        public AnimationFightActionInfo evadeRight { get { return actions.Where(a => a.type == AnimationsDefaults.instance.evadeRight).FirstOrDefault()?.action; } }
        public AnimationFightActionInfo evadeBack { get { return actions.Where(a => a.type == AnimationsDefaults.instance.evadeBack).FirstOrDefault()?.action; } }
        public AnimationFightActionInfo blockStart { get { return actions.Where(a => a.type == AnimationsDefaults.instance.blockStart).FirstOrDefault()?.action; } }
        public AnimationFightActionInfo blockIdle { get { return actions.Where(a => a.type == AnimationsDefaults.instance.blockIdle).FirstOrDefault()?.action; } }
        public AnimationFightActionInfo blockDamaged { get { return actions.Where(a => a.type == AnimationsDefaults.instance.blockDamaged).FirstOrDefault()?.action; } }
        /// <summary>
        /// blockEnd is looked up under the defaults' blockStop type.
        /// </summary>
        public AnimationFightActionInfo blockEnd { get { return actions.Where(a => a.type == AnimationsDefaults.instance.blockStop).FirstOrDefault()?.action; } }
        public AnimationFightActionInfo moveForward { get { return actions.Where(a => a.type == AnimationsDefaults.instance.moveForward).FirstOrDefault()?.action; } }
        public AnimationFightActionInfo moveBackward { get { return actions.Where(a => a.type == AnimationsDefaults.instance.moveBackward).FirstOrDefault()?.action; } }
    }
}
