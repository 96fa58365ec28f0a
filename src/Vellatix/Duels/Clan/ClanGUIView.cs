/*
 * Main clan screen for the Clan set as this view's item. Each item update rebuilds one message
 * feed from the clan's chat, system and part messages sorted by date, and pads storage to at least
 * 15 slots. While the view is enabled, realtime messages, online counts and connection changes
 * update the screen directly. It switches among the chat, info and members panels and sends chat
 * text, parts and leave requests through App. Several counters draw a new random number on every
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace Vellatix.Duels {
  public class ClanGUIView : GUIItemView {
    [SerializeField]
    private ScrollRect _chatScrollRect;

    [SerializeField]
    private ScrollRect _storageScrollRect;

    [SerializeField]
    private InputField _chatInputField;

    [SerializeField]
    private GameObject _chatGameObject;

    [SerializeField]
    private GameObject _infoGameObject;

    [SerializeField]
    private GameObject _membersGameObject;

    [SerializeField]
    private GUIContextInfo _selectItemContext;

    /// <summary>
    /// Chat feed that is rebuilt in OnUpdateItem and appended to by realtime messages in between
    /// rebuilds.
    /// </summary>
    private List<RealtimeEvent> _messages = new List<RealtimeEvent>();

    private List<IClanStorageContent> _parts = new List<IClanStorageContent>();

    private Clan clan {
      get { return GetItem<Clan>(); }
    }

    protected override void OnShow() {
      ShowChat();

      if (_storageScrollRect != null)
        _storageScrollRect.horizontalNormalizedPosition = 0;
    }

    protected override void OnUpdateItem() {
      _messages.Clear();
      _messages.AddRange(clan.messages.Cast<RealtimeEvent>());
      _messages.AddRange(clan.systemMessages.Cast<RealtimeEvent>());
      _messages.AddRange(clan.partMessages.Cast<RealtimeEvent>());

      _messages.Sort(x => x.date);

      _parts.Clear();
      _parts.AddRange(clan.storage.Cast<IClanStorageContent>());

      // Placeholders get ids 4, 6, 8 and so on: storage of 12 gains three slots with ids 4, 6 and
      // 8, while storage of 15 or more is kept as it is.
      int idIndex = 1;
      while (_parts.Count < 15)
        _parts.Add(new ClanCharacterPartPlaceholder(false, (++idIndex) * 2));
    }

    protected override void OnEnable() {
      base.OnEnable();
      Realtime.OnMsg += OnNewRealtimeMessage;
      Realtime.OnOnlineAmountChanged += OnOnlineChange;
      Realtime.OnConnectionStateChanged += OnConnectionStateChange;
    }

    protected override void OnDisable() {
      base.OnDisable();
      Realtime.OnMsg -= OnNewRealtimeMessage;
      Realtime.OnOnlineAmountChanged -= OnOnlineChange;
      Realtime.OnConnectionStateChanged -= OnConnectionStateChange;
    }

    private void OnConnectionStateChange() {
      OnBehaviourUpdated();
    }

    private void OnOnlineChange(int delta) {
      // Writes the delta into the Clan object itself; for example, 3 online plus a delta of -1
      // gives 2.
      clan.membersOnline += delta;
      OnBehaviourUpdated();
    }

    private void OnNewRealtimeMessage(RealtimeEvent msg) {
      // Appended at the end without re-sorting, then scrolled into view.
      _messages.Add(msg);
      OnBehaviourUpdated();
      StartCoroutine(C_ScrollToBottom());
    }

    public string name {
      get { return clan.name; }
    }

    public IconInfo badgeInfo {
      get { return clan.badgeInfo; }
    }

    public List<ClanMember> members {
      get { return clan.members; }
    }

    public List<RealtimeEvent> messages {
      get { return _messages; }
    }

    public List<IClanStorageContent> parts {
      get {
        List<IClanStorageContent> parts = new List<IClanStorageContent>();
        // Even positions come first, then odd ones: [A, B, C, D, E] reads as [A, C, E, B, D]. A
        // new list is built on each read, and IndexOf finds the first match, so a repeated
        // reference counts at its first position.
        parts.AddRange(_parts.Where(p => _parts.IndexOf(p) % 2 == 0).ToArray());
        parts.AddRange(_parts.Where(p => _parts.IndexOf(p) % 2 == 1).ToArray());
        return parts;
      }
    }

    public List<ClanDungeonPlaceholder> dungeons {
      get {
        // A fresh list of three slots, unlocking at levels 1, 2 and 3, is built on each read.
        return new[] {
          new ClanDungeonPlaceholder {
            lvlToUnlock = 1
          },

          new ClanDungeonPlaceholder {
            lvlToUnlock = 2
          },

          new ClanDungeonPlaceholder {
            lvlToUnlock = 3
          },
        }.ToList();
      }
    }

    public int lvl {
      get { return clan.lvl; }
    }

    public int exp {
      get { return clan.exp; }
    }

    public int expToNextLvl {
      get { return clan.expToNextLvl; }
    }

    public float levelUpProgress {
      // Uses float division: exp 50 of 200 gives 0.25, and an expToNextLvl of 0 yields Infinity or
      // NaN instead of an exception.
      get { return (float) exp/(float) expToNextLvl; }
    }

    public bool isOnline {
      get { return Singleton<Realtime>.instance.isConnected; }
    }

    public string onlineString {
      // Reads "offline" when disconnected; otherwise it shows members online over current members,
      // for example "online : 3/10".
      get { return !Singleton<Realtime>.instance.isConnected ? "offline" : string.Format("online : {0}/{1}", clan.membersOnline, clan.currentMembers); }
    }

    public string membersCountString {
      get { return string.Format("{0}/{1}", clan.currentMembers, clan.maxMembers); }
    }

    public int winsCount {
      // Random.Range for ints excludes its upper bound, so this gives 0 to 9998, with a new value
      // on every read.
      get { return Random.Range(0, 9999); }
    }

    public int loseCount {
      get { return Random.Range(0, 9999); }
    }

    public int partsCount {
      get { return Random.Range(0, 9999); }
    }

    public int itemsInChest {
      get { return Random.Range(0, 3); }
    }

    public int canGet {
      get { return Random.Range(0, 3); }
    }

    public int availableDungeons {
      get { return Random.Range(0, 3); }
    }

    public string attachedMessage {
      get { return name; }
    }

    /// <summary>
    /// Each panel method turns off the other two panels before turning its own on, and skips any
    /// panel that is not assigned.
    /// </summary>
    public void ShowInfo() {
      if (_membersGameObject != null)
        _membersGameObject.SetActive(false);

      if (_chatGameObject != null)
        _chatGameObject.SetActive(false);

      if (_infoGameObject != null)
        _infoGameObject.SetActive(true);
    }

    public void ShowChat() {
      if (_membersGameObject != null)
        _membersGameObject.SetActive(false);

      if (_infoGameObject != null)
        _infoGameObject.SetActive(false);

      if (_chatGameObject != null)
        _chatGameObject.SetActive(true);
    }

    public void ShowMembers() {
      if (_chatGameObject != null)
        _chatGameObject.SetActive(false);

      if (_infoGameObject != null)
        _infoGameObject.SetActive(false);

      if (_membersGameObject != null)
        _membersGameObject.SetActive(true);
    }

    public void ScrollToBottom() {
      // For a ScrollRect, a vertical position of 0 is the bottom.
      _chatScrollRect.verticalNormalizedPosition = 0;
    }

    public void Write() {
      var text = _chatInputField.text;

      // Empty input sends nothing, and the field is cleared only after a send.
      if (!string.IsNullOrEmpty(text)) {
        Singleton<App>.instance.WriteToClan(text);
        _chatInputField.text = string.Empty;
      }
    }

    private IEnumerator C_ScrollToBottom() {
      // Waits two frames so that the new message row is laid out before the scroll position is
      // set.
      yield return null;
      yield return null;
      _chatScrollRect.verticalNormalizedPosition = 0;
    }

    private IEnumerator C_CheckKeyboard(TouchScreenKeyboard input) {
      while (input.active)
        yield return null;
      while (!input.done)
        yield return null;

      if (input.text.Length > 0)
        Singleton<App>.instance.WriteToClan(input.text);
    }

    public void Leave() {
      Singleton<App>.instance.LeaveClan(clan.id);
    }

    public void SelectPart() {
      // The chosen part is sent to clan storage through App once the selection context calls back.
      Action<CharacterPart> callback = part => {
        Singleton<App>.instance.SendPartToClan(part);
      };

      GUIContexts.instance.Show(_selectItemContext, ShowOptions.None, callback);
    }

    public void OnCompareSelect(object item) {
      CharacterPart part = item as CharacterPart;
      // Accepts either a bare CharacterPart or a ClanCharacterPart wrapping one; anything else is
      // logged with its type.
      if (part == null && item is ClanCharacterPart)
        part = (item as ClanCharacterPart).part;

      if (part != null)
        GUIPopups.instance.Show(Singleton<GUIGame>.instance.characterPartComparePopup, ShowOptions.None, part);
      else
        Debug.LogError(string.Format("part is null: {0}", item != null ? item.GetType() : null));
    }
  }
}
