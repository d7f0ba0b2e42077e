/*
 * Checks the shared core as the menu scene and small hand-built scenes bring it up, mostly by
 * driving TestHost commands and reading models and widgets afterwards. Persistence tests start the
 * host twice on the same temp prefs file with Engine.Reset in between, so the second start sees
 * only what the file holds. Tests that change process-wide state delete their file or restore the
 * culture and Console.Out in finally blocks, so a failing assertion leaves nothing behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;
using strange.extensions.mediation.impl;
using MiroLor.Blitz.Menu;

namespace MiroLor.Blitz.Tests
{
    /// <summary>
    /// The shared core as the menu scene joins it: contexts, prefs, texts, statistics, social,
    /// the routine runner, the message box and the animation behaviour.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// Gathers components of type T from every root in Engine.roots, inactive objects included,
        /// so hidden panels are found too.
        /// </summary>
        private static T[] All<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject root in Engine.roots) found.AddRange(root.GetComponentsInChildren<T>(true));
            return found.ToArray();
        }

        [Fact]
        public void ContextStartsOnceAfterEveryViewHasItsMediator()
        {
            TestHost.Start();

            // Each View_Layout must carry a Mediator once the context has started.
            foreach (View view in All<View_Layout>())
            {
                Assert.True(view.GetComponent<Mediator>() != null, view.name + " has no mediator");
            }

            Model_Player player = TestHost.Get<Model_Game>().currentPlayer;
            // On the first menu entry the flag is still 0, and the missions layout shows both its
            // main and help panels.
            Assert.Equal(0, player.eventFirstEnterMenu.value);
            ViewLayout_Missions missions = All<ViewLayout_Missions>()[0];
            Assert.True(missions.isActivePanelMain && missions.isActivePanelHelp);

            // A second start signal finds no command: the help stays up.
            TestHost.Get<Signal_StartContext>().Dispatch();
            // The 20 frames give a command time to run; the help panel must still be up
            // afterwards.
            TestHost.Run("frames 20");
            Assert.True(missions.isActivePanelHelp);
        }

        [Fact]
        public void ProgressLastsAcrossRunsAndClearingPrefsResetsIt()
        {
            // A fresh file name per run, so runs never share prefs.
            string file = Path.Combine(Path.GetTempPath(), "blitz-" + Guid.NewGuid() + ".prefs");
            try
            {
                // Engine.Reset before each start drops the in-memory state, so whatever survives
                // comes from the file.
                Engine.Reset();
                MiroLor.Blitz.Host.Host.Start(file);
                TestHost.Run("key Q");
                // The first run ends with quit; the second start reads its coins back as 10000.
                TestHost.Run("quit");

                Engine.Reset();
                MiroLor.Blitz.Host.Host.Start(file);
                Model_Player player = TestHost.Get<Model_Game>().currentPlayer;
                Assert.Equal(10000, player.cashCoins.value);

                // The clear-prefs button, which the view hides, shown as a scene could show it.
                TestHost.Run("click Menu/Controls/ButtonOptions");
                TestHost.Find<ViewLayout_Options>("Menu/Options").buttonClearPrefs.gameObject.SetActive(true);
                TestHost.Run("click Menu/Options/Main/ButtonClearPrefs");
                Assert.Equal(0, player.cashCoins.value);
                // Clearing prefs resets the coins to 0 and the music volume to 1 straight away,
                // without a restart.
                Assert.Equal(1f, player.musicVolume.value);

                // The cleared prefs are saved at once.
                Engine.Reset();
                MiroLor.Blitz.Host.Host.Start(file);
                // No quit comes before this restart, so the zero coins come from the clear itself.
                Assert.Equal(0, TestHost.Get<Model_Game>().currentPlayer.cashCoins.value);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TextsFollowTheSystemLanguage()
        {
            // The culture is shared with whatever runs next on this thread, so it is put back in
            // finally.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
                // The host is started after each culture change, so the texts load for the new
                // culture.
                TestHost.Start();
                Assert.Equal("Миссия 001", All<Item_Mission>()[0].labelHeader.text);

                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                TestHost.Start();
                Assert.Equal("Mission 001", All<Item_Mission>()[0].labelHeader.text);
                // The model's header string matches the widget's; here it is the fifth mission, at
                // index 4.
                Assert.Equal("Mission 005", TestHost.Get<Host_Missions>().collection[4].stringHeader);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void StatisticsAddUpPersistAndSignal()
        {
            string file = Path.Combine(Path.GetTempPath(), "blitz-" + Guid.NewGuid() + ".prefs");
            try
            {
                Engine.Reset();
                MiroLor.Blitz.Host.Host.Start(file);
                List<int> signalled = new List<int>();
                // The listener keeps values for the ring counter only, and each signal carries the
                // counter's new total.
                TestHost.Get<Model_Stats>().changeCounter.Listener += (counter, value) => { if (counter == Model_Stats.Counters.PlayerBoughtArtifacts_Ring) signalled.Add(value); };

                // Two pieces of the ring bought: 1000 and 2000 coins, with the Collector award's 200.
                TestHost.Get<Model_Game>().currentPlayer.cashCoins.value = 2800;
                TestHost.Run("click Menu/Controls/ButtonArtefacts");
                TestHost.Run("click Menu/Artefacts/Main/ScrollView/Grid/Ring/ButtonCostCoins");
                TestHost.Run("click Menu/Artefacts/Main/ScrollView/Grid/Ring/ButtonCostCoins");
                // One signal per purchase, with totals 1 then 2.
                Assert.Equal(new[] { 1, 2 }, signalled);
                TestHost.Run("quit");

                Engine.Reset();
                MiroLor.Blitz.Host.Host.Start(file);
                // After a restart from the same file, the total reads 2.
                Assert.Equal(2, TestHost.Get<Model_Stats>().GetCounter(Model_Stats.Counters.PlayerBoughtArtifacts_Ring));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SocialSignInFailsAndItsCallsDoNothing()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Console output is captured to check the sign-in failure message, and the console is
            // restored before that assertion.
            Console.SetOut(output);
            try
            {
                TestHost.Start();
                TestHost.Run("click Menu/Controls/ButtonOptions");
                TestHost.Run("frames 10");

                // With the sign-in refused, the Game Center button shows nothing and the menu goes on.
                string before = TestHost.Run("show");
                // The click prints nothing, and the scene dump ten frames later matches the one
                // from before, so no panel opened.
                Assert.Equal(string.Empty, TestHost.Run("click Menu/Options/Main/ButtonGC"));
                TestHost.Run("frames 10");
                Assert.Equal(before, TestHost.Run("show"));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Failed to authenticate", output.ToString());
        }

        /// <summary>
        /// Records the frame number three times, yielding null so that each record falls on a later
        /// frame.
        /// </summary>
        private static IEnumerator CountFrames(List<int> frames)
        {
            for (int i = 0; i < 3; i++)
            {
                frames.Add(Time.frameCount);
                yield return null;
            }
        }

        [Fact]
        public void RoutineRunnerStepsACoroutineEachFrameOnTheContextView()
        {
            TestHost.Start();
            List<int> frames = new List<int>();

            TestHost.Get<IRoutineRunner>().StartCoroutine(CountFrames(frames));
            // Five frames cover the three steps; consecutive numbers show one step per frame.
            TestHost.Run("frames 5");

            Assert.Equal(3, frames.Count);
            Assert.Equal(frames[0] + 1, frames[1]);
            Assert.Equal(frames[1] + 1, frames[2]);
            Assert.NotNull(All<ContextView_Common>()[0].GetComponent<RoutineRunnerBehaviour>());
        }

        /// <summary>
        /// Receives the dialog's choice.
        /// </summary>
        private class Handler : MonoBehaviour
        {
            /// <summary>
            /// Names of the handlers called, in call order; the methods are private because they
            /// are reached through the names passed to the box.
            /// </summary>
            public List<string> chosen = new List<string>();

            private void OnOk(GameObject box) { chosen.Add("OnOk"); }
            private void OnYes(GameObject box) { chosen.Add("OnYes"); }
            private void OnNo(GameObject box) { chosen.Add("OnNo"); }
            private void OnCoins(GameObject box) { chosen.Add("OnCoins"); }
        }

        private static UIButton DialogButton(GameObject parent, string name, View_PanelMessageBox box, string method)
        {
            // Each button calls the named box method on click and carries a Label - Price child,
            // which the buy dialog fills with its price.
            UIButton button = MiroLor.Blitz.Host.Kit.Button(parent, name);
            button.onClick.Add(new EventDelegate(box, method));
            MiroLor.Blitz.Host.Kit.Label(button.gameObject, "Label - Price");
            return button;
        }

        [Fact]
        public void MessageBoxShowsItsButtonsAndSendsTheChoiceOnce()
        {
            Engine.Reset();
            Engine.RegisterScene("Dialog", () => {});
            // An empty Dialog scene holds the hand-built box; with English set, Label_Mission
            // resolves to Mission {0}, left unformatted.
            Engine.LoadScene("Dialog");
            Localization.language = "English";
            View_PanelMessageBox box = MiroLor.Blitz.Host.Kit.Layout<View_PanelMessageBox>(null, "Box");
            MiroLor.Blitz.Host.Kit.Label(box.gameObject, "Text");
            GameObject buttons = MiroLor.Blitz.Host.Kit.Node(box.gameObject, "Buttons");
            box.buttonClose = DialogButton(buttons, "Button OK", box, "OnButtonOk").gameObject;
            box.buttonAccept = DialogButton(buttons, "Button Yes", box, "OnButtonYes").gameObject;
            box.buttonBuyForCoins = DialogButton(buttons, "Button Buy With Coins", box, "OnButtonBuyWithCoins").gameObject;
            box.buttonBuyForStars = DialogButton(buttons, "Button Buy With Stars", box, "OnButtonBuyWithStars").gameObject;
            // The cancel button is not kept on the box, so it is later found by name.
            DialogButton(buttons, "Button Buy Cancel", box, "OnButtonBuyCancel");
            Handler handler = new GameObject("Handler").AddComponent<Handler>();
            // Init comes after the button fields are set.
            box.Init();

            box.ShowYesNo(handler.gameObject, "OnYes", "OnNo", "Label_Mission");
            Assert.True(box.buttonAccept.activeSelf);
            Assert.False(box.buttonBuyForCoins.activeSelf);
            Assert.Equal("Mission {0}", box.transform.Find("Text").GetComponent<UILabel>().text);
            box.buttonAccept.SendMessage("OnClick");
            Assert.Equal(new[] { "OnYes" }, handler.chosen);
            // One second lets the box finish hiding its main panel.
            Engine.Step(1f);
            Assert.False(box.panelMain.gameObject.activeSelf);

            box.ShowOk(handler.gameObject, "OnOk", "Label_Mission");
            Assert.False(box.buttonAccept.activeSelf);
            box.buttonClose.SendMessage("OnClick");

            // The buy dialog hides the close button and shows the star price 3 on its stars
            // button; cancel sends no choice.
            box.ShowBuyDialog(200, 3, "Buy", handler.gameObject, "OnCoins", "OnStars");
            Assert.False(box.buttonClose.activeSelf);
            Assert.Equal("3", box.buttonBuyForStars.transform.Find("Label - Price").GetComponent<UILabel>().text);
            buttons.transform.Find("Button Buy Cancel").SendMessage("OnClick");

            // After a buy dialog, the yes/no and OK dialogs have their answering button again.
            box.ShowYesNo(handler.gameObject, "OnYes", "OnNo", "Label_Mission");
            // After the buy dialog, the close button is active again for yes/no.
            Assert.True(box.buttonClose.activeSelf);
            box.ShowBuyDialog(200, 3, "Buy", handler.gameObject, "OnCoins", "OnStars");
            box.buttonBuyForCoins.SendMessage("OnClick");
            // Buying with coins records OnCoins; HidePanelMain then closes the dialog before the
            // next OK.
            box.HidePanelMain();
            box.ShowOk(handler.gameObject, "OnOk", "Label_Mission");
            box.buttonClose.SendMessage("OnClick");

            // Cancel recorded nothing, and each dialog answered gave exactly one choice.
            Assert.Equal(new[] { "OnYes", "OnOk", "OnCoins", "OnOk" }, handler.chosen);
        }

        [Fact]
        public void AnimationTestSetsBlendToAThirdOfTheStateTime()
        {
            Engine.Reset();
            Engine.RegisterScene("Animation", () => {});
            Engine.LoadScene("Animation");
            Animator animator = new GameObject("Tutorial").AddComponent<Animator>();
            animator.behaviours.Add(new FBBZAnim_Test());

            animator.Play("Tutorial_M001_SingleAttack");
            // Fifteen steps of 0.1 s make 1.5 s in the state, and a third of that is the expected
            // Blend of 0.5.
            for (int i = 0; i < 15; i++) Engine.Step(0.1f);

            Assert.Equal(0.5f, animator.GetFloat("Blend"), 3);
        }

        [Fact]
        public void HeroLevelFollowsXPAndSignalsTheLevelsGained()
        {
            Engine.Reset();
            // Prefs are opened without a file and emptied, so the hero starts at level 1.
            PlayerPrefs.Open(null);
            PlayerPrefs.DeleteAll();
            Model_Hero hero = new Host_Heroes().currentHero;
            List<int> gained = new List<int>();
            // Collects the value of each level signal.
            hero.currentLevel.signal.Listener += gained.Add;

            Assert.Equal(1, hero.currentLevel.value);
            hero.currentXP.value = 99;
            Assert.Equal(1, hero.currentLevel.value);
            hero.currentXP.value = 260;
            Assert.Equal(3, hero.currentLevel.value);
            Assert.Equal(0.05f, hero.levelProgress, 3);
            // 99 XP keeps level 1; 260 goes from 1 to 3 and signals 2; dropping to 100 signals
            // nothing; 450 goes from 2 to 4 and signals 2, giving the expected 2, 2.
            hero.currentXP.value = 100;
            hero.currentXP.value = 450;

            Assert.Equal(new[] { 2, 2 }, gained);
            Assert.Equal(4, hero.currentLevel.value);
        }
    }
}
