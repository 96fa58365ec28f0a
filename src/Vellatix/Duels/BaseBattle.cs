/*
 * Holds the state of one duel built from a JSON payload: the two characters, the win flag, the
 * action log as a queue, and the location to fight in. ApplyChanges fills all of it and can be
 * called again to replace it. The two factory methods then spawn each side's battle character at
 * the positions a BattleController provides, both from the default character info, and put each
 * under its own named layer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class BaseBattle
    {
        public Character player1Character { get; protected set; }
        public Character player2Character { get; protected set; }

        protected IDictionary<string, object> _data;
        protected LocationInfo _location;

        public Queue<BattleAction> actions { get; protected set; }

        /// <summary>
        /// Falls back to the profile's current location when the payload gave no location or
        /// forcedLocation resolved to null.
        /// </summary>
        public LocationInfo location
        {
            get
            {
                return _location != null ? _location : App.instance.profile.currentLocation;
            }
        }

        public bool isWin { get; protected set; }

        public BaseBattle(IDictionary<string, object> data)
        {
            // ApplyChanges is virtual, so an override runs here, before the derived constructor's
            // body has set its own fields.
            ApplyChanges(data);
        }

        public virtual void ApplyChanges(IDictionary<string, object> json)
        {
            _data = json;
            _location = JsonValuesUtils.GetDBItem<LocationInfo>(json, "location");
            // Player one is always the local profile's character; without an App instance it stays
            // null.
            player1Character = App.instance == null ? null : App.instance.profile.character;
            player2Character = new Character(JsonValuesUtils.GetChild<IDictionary<string, object>>(_data, "opponent"));
            isWin = JsonValuesUtils.GetBool(_data, "result", false);
            actions = JsonCodingUtils.GetDecodings<BattleAction>(_data, "log").ToQueue();

            // A forcedLocation key overrides "location" even when its value resolves to null;
            // otherwise a test location is swapped for a random non-test one.
            if (json.ContainsKey("forcedLocation"))
            {
                _location = JsonValuesUtils.GetDBItem<LocationInfo>(json, "forcedLocation", null);
            }
            else if (_location != null && _location.isTest)
            {
                _location = DB.GetItems<LocationInfo>().Where(l => !l.isTest).RandomItem();
            }
        }
        
        public virtual BattleCharacterController CreatePlayer1Controller(BattleController battleController)
        {
            var controller = GameDefaults.instance.defaultCharacterInfo
                .InstantiateBattleController(battleController.player1Position.position);

            controller.Init(battleController, GameDefaults.instance.defaultCharacterInfo, player1Character);

            // LayerMask.NameToLayer returns -1 when no layer has the given name.
            controller.gameObject.SetChildrenLayer(LayerMask.NameToLayer("Player1"));

            return controller;
        }

        public virtual BattleCharacterController CreatePlayer2Controller(BattleController battleController)
        {
            var controller = GameDefaults.instance.defaultCharacterInfo
                .InstantiateBattleController(battleController.player2Position.position, true);

            controller.Init(battleController, GameDefaults.instance.defaultCharacterInfo, player2Character);

            controller.gameObject.SetChildrenLayer(LayerMask.NameToLayer("Player2"));

            return controller;
        }
    }
}
