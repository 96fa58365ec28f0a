/*
 * Exposes the current fight, its queue and all queued actions to bound GUI, and counts elapsed
 * match seconds. Update raises a data change every frame. While both players still have health, it
 * also advances the counter once more than a second has passed since the last tick, then raises
 * another change.
 */
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix.Duels
{
    public class FightGUIView : DataSource
    {
        private int _secondsOfMatch;
        private float _lastCheckingTime;

        public int secondsOfMatch
        {
            get { return _secondsOfMatch; }
        }

        public Fight fight
        {
            get { return Singleton<Fight>.instance; }
        }

        public FightQueue queue
        {
            get { return fight.fightQueue; }
        }

        public BattleAction[] actions
        {
            get { return queue.GetAllActions(); }
        }

        void Start()
        {
            _secondsOfMatch = 0;
            OnDataChanged();
        }

        private void Update()
        {
            OnDataChanged();
            var player1Controller = Singleton<BattleController>.instance.player1Controller;
            var player2Controller = Singleton<BattleController>.instance.player2Controller;
            // Once either player's health reaches zero the counter stops, freezing the displayed
            // match time.
            if (player1Controller.health <= 0 || player2Controller.health <= 0)
                return;
            // The comparison is strictly greater than one second, and _lastCheckingTime starts at
            // 0, so the first tick comes once Time.time passes 1.
            if (Time.time - _lastCheckingTime > 1)
            {
                _lastCheckingTime = Time.time;
                _secondsOfMatch++;
                OnDataChanged();
            }
        }
    }
}
