using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Vellatix;
using Vellatix.Duels;
using Xunit;

namespace Duels.Tests
{
    // frames and popups of a tiny DB written to a temp Resources folder
    public class GuiTests : IDisposable
    {
        static readonly string[] Forms = { "FrameA:GUIFrame", "FrameB:GUIFrame", "PopupA:GUIPopup", "PopupB:GUIPopup" };

        readonly string _oldResources = PlayerLoop.resourcesPath;
        readonly string _dir = Path.Combine(Path.GetTempPath(), "gui-tests-" + Guid.NewGuid().ToString("N"));
        readonly GUIFrames _frames;
        readonly GUIPopups _popups;

        public GuiTests()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "Gui"));
            File.WriteAllText(Path.Combine(_dir, "DB.json"), "{\"$type\":\"Vellatix.DB\"}");
            File.WriteAllText(Path.Combine(_dir, "DBLoader.json"), "{\"$type\":\"Vellatix.DBLoaderResources\",\"paths\":[" +
                string.Join(",", Forms.Select(f => "\"Gui/" + f.Split(':')[0] + "\"")) + "]}");
            foreach (var form in Forms)
            {
                var name = form.Split(':')[0];
                var type = form.Split(':')[1];
                File.WriteAllText(Path.Combine(_dir, "Gui", name + ".json"), "{\"$type\":\"Vellatix." + type + "Info\"}");
                File.WriteAllText(Path.Combine(_dir, "Gui", name + "@Prefab.json"), "{\"name\":\"" + name + "\",\"components\":[" +
                    "{\"$type\":\"Vellatix." + type + "\"},{\"$type\":\"Vellatix.DBResource\",\"item\":{\"$ref\":\"Gui/" + name + "\"}}]," +
                    "\"children\":[{\"name\":\"Warning\",\"components\":[{\"$type\":\"Vellatix.Duels.WarningGUIView\"}]}]}");
            }
            PlayerLoop.resourcesPath = _dir;
            PlayerLoop.Reset();
            _frames = new GameObject("Frames").AddComponent<GUIFrames>();
            _popups = new GameObject("Popups").AddComponent<GUIPopups>();
            Frames(1);
        }

        public void Dispose()
        {
            PlayerLoop.resourcesPath = _oldResources;
            PlayerLoop.Reset();
            Directory.Delete(_dir, true);
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count; i++) PlayerLoop.RunFrame(1f / 60f);
        }

        static T Info<T>(string name) where T : DBItem
        {
            return DB.GetItem<T>(name, true);
        }

        [Fact]
        public void FramesShowOneFrameAndGoBackThroughTheStack()
        {
            GUIFrameInfo a = Info<GUIFrameInfo>("FrameA"), b = Info<GUIFrameInfo>("FrameB");

            _frames.Show(a, ShowOptions.Immediate);
            Frames(2);
            Assert.True(_frames.IsShowed(a));
            Assert.Same(a, _frames.GetCurrentFrame().info);

            _frames.Show(b);
            Frames(2);
            Assert.True(_frames.IsShowed(b));
            Assert.True(_frames.IsHided(a));
            Assert.Null(_frames.GetComponent(a));
            Assert.True(_frames.ContainsInStack(a));

            _frames.GetCurrentFrame().Close();
            Frames(2);
            Assert.Same(a, _frames.GetCurrentFrameInfo());
            Assert.True(_frames.IsShowed(a));
            Assert.True(_frames.IsHided(b));
            Assert.False(_frames.ContainsInStack(b));
        }

        [Fact]
        public void PopupsStackAndHide()
        {
            GUIPopupInfo a = Info<GUIPopupInfo>("PopupA"), b = Info<GUIPopupInfo>("PopupB");

            _popups.Show(a);
            _popups.Show(b);
            Frames(2);
            Assert.Equal(new[] { a, b }, _popups.GetCurrentPopups().OrderBy(p => p.transform.GetSiblingIndex()).Select(p => p.info).ToArray());

            _popups.Hide(b);
            Frames(2);
            Assert.Equal(new[] { a }, _popups.GetCurrentPopups().Select(p => p.info).ToArray());

            _popups.HideAll();
            Frames(2);
            Assert.Empty(_popups.GetCurrentPopups());
            Assert.True(_popups.IsHided(a));
        }

        [Fact]
        public void ShowArgsReachTheFormViews()
        {
            var popupWarning = new GameObject("warning").AddComponent<Warning>();
            popupWarning.text = "popup";
            var frameWarning = new GameObject("warning").AddComponent<Warning>();
            frameWarning.text = "frame";

            _popups.Show(Info<GUIPopupInfo>("PopupA"), ShowOptions.Immediate, popupWarning);
            _frames.Show(Info<GUIFrameInfo>("FrameA"), ShowOptions.Immediate, frameWarning);
            Frames(2);

            Assert.Equal("popup", _popups.GetComponent(Info<GUIPopupInfo>("PopupA")).GetComponentInChildren<WarningGUIView>().warnintText);
            Assert.Equal("frame", _frames.GetCurrentFrame().GetComponentInChildren<WarningGUIView>().warnintText);
        }
    }
}
