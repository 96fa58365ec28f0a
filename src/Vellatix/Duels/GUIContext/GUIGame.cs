/*
 * Central singleton that holds serialized references to the duels UI's frames, popups and custom
 * canvases, and offers one call per screen that forwards to GUIFrames, GUIPopups or
 * GUICustomCanvases with the fitting ShowOptions and arguments. While enabled it listens to App's
 * start and login events: start shows the default loading screen and login hides it. The default
 * loading screen, connecting frame, loading overlay and clan info popup go through ShowPopup, and
 * the first three also through HidePopup, which keep a per-popup count so one of them closes only
 * after as many hides as shows. MainMenus chooses the entry frame from the tutorial state and the
 * profile's unclaimed crate or reward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Vellatix.Binding;

namespace Vellatix.Duels
{
	public class GUIGame : Singleton<GUIGame>
	{
		[Header("Main frames")]
		[SerializeField] private GUIFrameInfo _mainMenuFrame;
		[SerializeField] private GUIFrameInfo _mainMenuCrateFrame;
		[SerializeField] private GUIFrameInfo _mainMenuRewardsFrame;

		[Header("Tutorial")]
		[SerializeField] private GUIFrameInfo _tutorialMenuFrame;
		[SerializeField] private GUIFrameInfo _tutorialMenuCrateFrame;
		[SerializeField] private GUIFrameInfo _tutorialMenuCratePartFrame;
		[SerializeField] private GUICustomCanvasInfo _tutorialActionCrateCanvas;

		[Header("Popups")]
		[SerializeField] private GUIPopupInfo _connectingFrame;
		[SerializeField] private GUIPopupInfo _clanInfo;
		[SerializeField] private GUIPopupInfo _characterPartComparePopup;
		[SerializeField] private GUIPopupInfo _actionLevelUpPopup;
		[SerializeField] private GUIPopupInfo _loadingOverlay;
		[SerializeField] private GUIPopupInfo _errorOverlay;
		[SerializeField] private GUIPopupInfo _profilePreviewPopup;
		[SerializeField] private GUIPopupInfo _shopPopup;
		[SerializeField] private GUIPopupInfo _characterPartDetails;
		[SerializeField] private GUIPopupInfo _partCrateDetailsPopup;
		[SerializeField] private GUIPopupInfo _partRewardPopup;
		[SerializeField] private GUIPopupInfo _characterPartTypeDetailsPopup;
		[SerializeField] private GUIPopupInfo _actionsDetailsPopup;
		[SerializeField] private GUIPopupInfo _rankingGroup;
		[SerializeField] private GUIPopupInfo _warningPopup;
		[SerializeField] private GUIPopupInfo _notePopup;
		[SerializeField] private GUIPopupInfo _tutorialPopup;

		[Header("VersusPopup")]
		[SerializeField] private GUIPopupInfo _versusPopup;
		[SerializeField] private GUIPopupInfo _lootVersusPopup;

		[Header("Frames")]
		[SerializeField] private GUIFrameInfo _clanFrame;
		[SerializeField] private GUIFrameInfo _clanSearchFrame;
		[SerializeField] private GUIFrameInfo _clanCreateFrame;
		[SerializeField] private GUIFrameInfo _battleFrame;
		[SerializeField] private GUIFrameInfo _actionsCrateFrame;

		[Header("Custom canvases")]
		[SerializeField] private GUICustomCanvasInfo _versusCanvas;
		[SerializeField] private GUICustomCanvasInfo _crateCanvas;
		[SerializeField] private GUICustomCanvasInfo _actionCrateCanvas;
		[SerializeField] private GUICustomCanvasInfo _actionLevelUpCanvas;
		[SerializeField] private GUICustomCanvasInfo _profileCanvas;

		/// <summary>
		/// Stays true until HideDefaultLoadingScreen runs, so if login completes between OnEnable
		/// and Start, Start does not reopen the loading screen.
		/// </summary>
		private bool _showLoadingScreenOnStart = true;

		public GUICustomCanvasInfo profileCanvas
		{
			get { return _profileCanvas; }
		}

		public GUIPopupInfo characterPartComparePopup
		{
			get { return _characterPartComparePopup; }
		}

		public GUIFrameInfo tutorialMenuFrame
		{
			get { return _tutorialMenuFrame; }
		}

		public GUIPopupInfo versusPopup {
			get { return _versusPopup; }
		}

		#region MessageHandlers

		protected override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// Handlers are added here and removed in OnDisable; the events are reached through the App
		/// type, so without the removal they would keep calling into a disabled or destroyed
		/// instance.
		/// </summary>
		private void OnEnable()
		{
			App.OnStartApp += OnStartApp;
			App.OnLoginSuccess += LoginDone;
		}

		private void OnDisable()
		{
			App.OnStartApp -= OnStartApp;
			App.OnLoginSuccess -= LoginDone;
		}

		/// <summary>
		/// Override required by the Singleton base; it returns this object.
		/// </summary>
		protected override GUIGame GetThis()
		{
			return this;
		}

		private void Start()
		{
			if (_showLoadingScreenOnStart)
				GUIPopups.instance.Show(GameDefaults.instance.defaultLoadingScreen, ShowOptions.Immediate);

		}

		/// <summary>
		/// Shown directly through GUIPopups, so the invoke count is not raised; a single
		/// HideDefaultLoadingScreen still closes it, because HidePopup hides an uncounted popup and
		/// a count of 0 drops below zero and is reset.
		/// </summary>
		private void OnStartApp()
		{
			GUIPopups.instance.Show(GameDefaults.instance.defaultLoadingScreen, ShowOptions.Immediate);
		}

		private void LoginDone()
		{
			HideDefaultLoadingScreen();
		}

		#endregion

		/// <summary>
		/// Number of outstanding ShowPopup calls per popup. Example: two ShowConnectingPopup calls
		/// give 2; the first HideConnectingPopup leaves 1 and the popup stays, the second reaches 0
		/// and hides it.
		/// </summary>
		private Dictionary<GUIPopupInfo, int> _popupInvokeCount = new Dictionary<GUIPopupInfo, int>();

		/// <summary>
		/// Raises the count, starting at 1 for a popup not yet counted, and forwards every call to
		/// GUIPopups even when the popup is already counted.
		/// </summary>
		void ShowPopup(GUIPopupInfo popupInfo, ShowOptions options, params object[] args)
		{
			if (_popupInvokeCount.ContainsKey(popupInfo))
			{
				_popupInvokeCount.AddOrSet(popupInfo, _popupInvokeCount[popupInfo] + 1);	
			}
			else
			{
				_popupInvokeCount.AddOrSet(popupInfo, 1);
			}
			GUIPopups.instance.Show(popupInfo, options, args);
		}

		void HidePopup(GUIPopupInfo popupInfo, ShowOptions options)
		{
			if (_popupInvokeCount.ContainsKey(popupInfo))
			{
				_popupInvokeCount.AddOrSet(popupInfo, _popupInvokeCount[popupInfo] - 1);

				// A count at or below zero is reset to 0 before hiding, so extra hides can't leave
				// a negative count that would swallow later shows. Example: count 0, one hide
				// gives -1, which is stored as 0 and the popup is hidden.
				if (_popupInvokeCount[popupInfo] <= 0)
				{
					_popupInvokeCount.AddOrSet(popupInfo, 0);
					GUIPopups.instance.Hide(popupInfo, options);
				}
			}
			else
			{
				// A popup never passed through ShowPopup is hidden at once and recorded with count
				// 0.
				_popupInvokeCount.AddOrSet(popupInfo, 0);
				GUIPopups.instance.Hide(popupInfo, options);
			}
			
		}

		/// <summary>
		/// Bypasses the invoke count, as do most calls below that use GUIPopups directly.
		/// </summary>
		public void ShowShopPopup() {
			GUIPopups.instance.Show(_shopPopup, ShowOptions.ShowImmediate);
		}

		public void ShowMainMenu() {
			GUIFrames.instance.Show(_mainMenuFrame, ShowOptions.Immediate);
		}

		public void ShowDefaultLoadingScreen() {
			ShowPopup(GameDefaults.instance.defaultLoadingScreen, ShowOptions.Immediate);
		}

		public void HideDefaultLoadingScreen() {
			// Cleared before hiding so a Start that hasn't run yet skips showing the loading
			// screen.
			_showLoadingScreenOnStart = false;
			HidePopup(GameDefaults.instance.defaultLoadingScreen, ShowOptions.Immediate);
		}

		public void ShowConnectingPopup() {
			ShowPopup(_connectingFrame, ShowOptions.Immediate);
		}

		public void HideConnectingPopup() {
			HidePopup(_connectingFrame, ShowOptions.Immediate);
		}

		public void ShowLoadingOverlay() {
			ShowPopup(_loadingOverlay, ShowOptions.ShowImmediate);
		}

		public void HideLoadingOverlay() {
			HidePopup(_loadingOverlay, ShowOptions.HideImmediate);
		}

		/// <summary>
		/// Every ShowErrorOverlay overload ends in the three-argument form, which passes text, log
		/// and callback in that order; the parameterless and text-only forms supply an empty
		/// callback, while the callback-only form passes the caller's callback unchanged with null
		/// text.
		/// </summary>
		public void ShowErrorOverlay() {
			ShowErrorOverlay(() => {});
		}

		public void ShowErrorOverlay(Action onOk) {
			// The null literal selects the (string, Action) overload, so the text is null.
			ShowErrorOverlay(null, onOk);
		}

		public void ShowErrorOverlay(string errorText) {
			ShowErrorOverlay(errorText, null, () => {});
		}

		public void ShowErrorOverlay(string errorText, Action onOk) {
			ShowErrorOverlay(errorText, null, onOk);
		}

		public void ShowErrorOverlay(string errorText, string errorLog, Action onOk) {
			GUIPopups.instance.Show(_errorOverlay, ShowOptions.ShowImmediate, errorText, errorLog, onOk);
		}

		public void ShowTutorialCrateScreen(Crate crate) {
			GUIFrames.instance.Show(_tutorialMenuCratePartFrame, ShowOptions.None, crate);
		}

		/// <summary>
		/// Crate-based rewards show with ShowOptions.None; the reward-list forms use Force.
		/// </summary>
		public void ShowRewardsScreen(Crate crate) {
			ShowRewardsScreen(crate, null);
		}
		public void ShowRewardsScreen(Crate crate, Action onHide) {
			GUIFrames.instance.Show(_mainMenuRewardsFrame, ShowOptions.None, crate, onHide);
		}

		public void ShowRewardsScreen(List<Reward> rewards) {
			ShowRewardsScreen(rewards, null);
		}

		public void ShowRewardsScreen(List<Reward> rewards, Action onHide) {
			GUIFrames.instance.Show(_mainMenuRewardsFrame, ShowOptions.Force, rewards, onHide);
		}

		public void ShowActionCratePopup(ProfileAction action) {
			GUICustomCanvases.instance.Show(_actionCrateCanvas, ShowOptions.Immediate, action);
		}

		public void HideActionCratePopup() {
			GUICustomCanvases.instance.Hide(_actionCrateCanvas, ShowOptions.Immediate);
		}

		public void ShowRankingGroup(RankingGroup rgroup) {
			GUIPopups.instance.Show(_rankingGroup, ShowOptions.Force, rgroup);
		}

		public void ShowVersusScreen(BattleOpponentsPair opponentsPair) {
			GUIPopups.instance.Show(_versusPopup, ShowOptions.Immediate, opponentsPair);
		}

		public void HideVersusScreen() {
			GUIPopups.instance.Hide(_versusPopup, ShowOptions.Immediate);
		}

		public void ShowBattleScreen() {
			GUIFrames.instance.Show(_battleFrame, ShowOptions.Immediate);
		}

		public void ShowClanScreen(Clan clan) {
			GUIFrames.instance.Show(_clanFrame, ShowOptions.None, clan);
		}

		public void ShowClanInfoPopup(Clan clan) {
			ShowPopup(_clanInfo, ShowOptions.None, clan);
		}

		public void ShowClanSearchScreen(List<BaseClan> clans) {
			GUIFrames.instance.Show(_clanSearchFrame, ShowOptions.None, clans);
		}

		public void ShowClanCreateScreen() {
			GUIFrames.instance.Show(_clanCreateFrame, ShowOptions.None);
		}

		public void ShowActionLevelUp(ProfileActionLevelUpContainer container) {
			GUIPopups.instance.Show(_actionLevelUpPopup, ShowOptions.None, container);
		}

		public void HideActionLevelUp() {
			GUIPopups.instance.Hide(_actionLevelUpPopup, ShowOptions.Immediate);
		}

		public void ShowActionDetails(MasteryDetailGUIItemView.MasteryBattleActionGUIWrapper action) {
			GUIPopups.instance.Show(_actionsDetailsPopup, ShowOptions.None, action);
		}

		public void ShowWarning(string warningText) {
			ShowWarning(warningText, null);
		}

		public void ShowWarning(string warningText, Action onOk) {
			ShowWarning(warningText, onOk, null);
		}

		/// <summary>
		/// Packs the text and both callbacks into one Warning argument; the shorter overloads pass
		/// null for a callback they lack.
		/// </summary>
		public void ShowWarning(string warningText, Action onOk, Action onCancel) {
			GUIPopups.instance.Show(_warningPopup, ShowOptions.Force, new Warning
				{
					text = warningText,
					onOk = onOk,
					onCancel = onCancel
				});
		}

		public void ShowNote(NoteGUIView.Note note) {
			GUIPopups.instance.Show(_notePopup, ShowOptions.Immediate, note);
		}

		public void ShowProfilePreview(Player player) {
			GUIPopups.instance.Show(_profilePreviewPopup, ShowOptions.None, player);
		}

		public void ShowCrateDetails(CrateReceipt crate) {
			GUIPopups.instance.Show(_partCrateDetailsPopup, ShowOptions.None, crate);
		}

		/// <summary>
		/// Includes inactive children, so hidden views also get their bound data pushed from each
		/// DataSource to its receivers.
		/// </summary>
		public void UpdateAllViews() {
			DataSource[] sources = GetComponentsInChildren<DataSource>(true);

			foreach (var source in sources) {
				DataBindingUtils.UpdateReceivers(source);
			}
		}

		/// <summary>
		/// SyncKeys runs before the choice. A tutorial wins over everything: it shows the tutorial
		/// crate frame when an unclaimed reward exists, else the tutorial menu, ignoring any
		/// unclaimed crate. Without a tutorial, an unclaimed crate opens the rewards screen for
		/// that crate, an unclaimed reward opens the crate frame, and otherwise the main menu
		/// shows.
		/// </summary>
		public void MainMenus() {
			App.instance.SyncKeys();

			if (App.instance.tutorial != null) {
				if (App.instance.profile.unclaimedReward == null) {
					GUIFrames.instance.Show(_tutorialMenuFrame, ShowOptions.Immediate);
				} else {
					GUIFrames.instance.Show(_tutorialMenuCrateFrame, ShowOptions.Immediate);
				}
			} else if (App.instance.profile.unclaimedCrate != null) {
				// The crate is created and shown before the rewards frame that uses it.
				CrateView.instance.CreateAndShowCrate(true);
				ShowRewardsScreen(App.instance.profile.unclaimedCrate);
			} else if (App.instance.profile.unclaimedReward != null) {
				CrateView.instance.CreateAndShowCrate(true);
				GUIFrames.instance.Show(_mainMenuCrateFrame, ShowOptions.Immediate);
			} else {
				GUIFrames.instance.Show(_mainMenuFrame, ShowOptions.Immediate);
			}
		}

		public void ShowCrateFrame (Action onOpen) {
			GUIFrames.instance.Show(_mainMenuCrateFrame, ShowOptions.Immediate, onOpen);
		}

		/// <summary>
		/// Hides whichever frame GUIFrames reports as current at the moment of the call.
		/// </summary>
		public void HideCurrentFrame() {
			GUIFrames.instance.Hide(GUIFrames.instance.GetCurrentFrameInfo());
		}

		public void CompareParts(CharacterPart newPart) {
			CompareParts(newPart, null);
		}

		public void CompareParts(CharacterPart newPart, Action onOk) {
			// Goes through the property, which returns the same serialized field.
			GUIPopups.instance.Show(characterPartComparePopup, ShowOptions.None, newPart, onOk);
		}

		public void PartDetails(CharacterPart part) {
			GUIPopups.instance.Show(_characterPartDetails, ShowOptions.None, part);
		}

		public void ShowPartsByType(CharacterPartTypeInfo typeInfo) {
			GUIPopups.instance.Show(_characterPartTypeDetailsPopup, ShowOptions.None, typeInfo);
		}

		public void RewardPopup(Reward reward, Action onClose) {
			GUIPopups.instance.Show(_partRewardPopup, ShowOptions.None, reward, onClose);
		}

		/// <summary>
		/// Checks whether the tutorial popup is among the currently shown popups by comparing each
		/// popup's info.
		/// </summary>
		public void ShowTutorialPopup (LocalTutorialFrameTextStepInfo step) {
			var isShow = Enumerable.Contains<GUIPopupInfo>(Enumerable.Select<GUIPopup, GUIPopupInfo>(GUIPopups.instance.GetCurrentPopups(), p => p.info), _tutorialPopup);

			// An open tutorial popup is hidden first, so the new step is shown again with
			// ForceImmediate and its argument rather than left on the previous step.
			if (isShow)
				GUIPopups.instance.Hide(_tutorialPopup);

			GUIPopups.instance.Show(_tutorialPopup, ShowOptions.ForceImmediate, step);
		}
	}
}
