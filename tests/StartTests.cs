/*
 * Boots fresh apps and checks the start of a run: the splash, the four-page tutorial on a first
 * run only, the three tabs and their titles. Some tests boot with new App and wait past the splash
 * themselves, since they look at what comes before the main screen. AssertPage reads one tutorial
 * page out of the screen dump and checks every part that depends on the page number.
 */
using System;
using System.IO;
using System.Linq;

using Xunit;

namespace Ixtelio.Tests
{
    /// <summary>The splash, the main screen with three tabs, the tutorial, the info tab.</summary>
    public class StartTests
    {
        /// <summary>
        /// The active colour of dots and arrows; Gray marks an arrow that cannot move further.
        /// </summary>
        const string Main = "#00B19B";
        const string Gray = "#BEBEBE";

        [Fact]
        public void SplashLeadsToTheMainScreenWithThreeTabsAndTheTutorial()
        {
            var app = new App();
            Assert.Contains("start: SplashActivity", app.Output);
            Assert.Contains("crashreport: init", app.Output);
            Assert.Contains("== SplashActivity", app.Screen());

            Assert.Contains("== DescriptionActivity \"アプリのご説明\"", app.Do("wait 1500", "screen"));
            // The "*" marks tab 0 as the selected one.
            Assert.Contains("tabLayout TabLayout [0 ic_action_edit]* [1 ic_action_global] [2 ic_action_help]", app.Do("back", "screen"));
            // The splash keeps no place in the back stack.
            Assert.Contains("(no activity)", app.Do("back", "screen"));
        }

        static void AssertPage(string screen, int n)
        {
            // n runs from 0 to 3 while the image names run from tutorial1 to tutorial4.
            Assert.Contains(string.Format("descriptionPager ViewPager page {0}/4", n), screen);
            Assert.Contains(string.Format("image tutorial{0} ", n + 1), screen);
            Assert.Contains("descrption_title TextView \"" + ConstString.DescriptionTitles[n] + "\"", screen);
            // The dump writes newlines as "\n", so the expected text is escaped the same way.
            Assert.Contains("descrption_content TextView \"" + ConstString.DescriptionMessages[n].Replace("\n", "\\n") + "\"", screen);
            var dots = screen.Split('\n').Single(l => l.Contains("indicator CircleIndicator")).Split(';');
            // The indicator line holds one ";"-separated part per dot; only dot n may carry the
            // main colour.
            Assert.Equal(new[] { n }, Enumerable.Range(0, 4).Where(i => dots[i].Contains(Main)));
            Assert.Contains("prevArrowTextView TextView \"◀\" color " + (n > 0 ? Main : Gray), screen);
            Assert.Contains("nextArrowTextView TextView \"▶\" color " + (n < 3 ? Main : Gray), screen);
            // Pages 0 to 2 show the later button, the last page the close button; for n = 3 the
            // prev arrow is Main, the next arrow Gray, and the button "とじる".
            Assert.Contains(n < 3 ? "\"あとで読む\" color #FFFFFF bg shape #419A81" : "\"とじる\" color #FFFFFF bg shape #F39800", screen);
        }

        [Fact]
        public void TutorialArrowsFlicksAndDragsMoveThroughItsFourPages()
        {
            var app = new App();
            app.Do("wait 1500");
            AssertPage(app.Screen(), 0);
            AssertPage(app.Do("tap nextArrowTextView", "screen"), 1);
            AssertPage(app.Do("flick descrption_content left", "screen"), 2);
            AssertPage(app.Do("page descriptionPager 3", "screen"), 3);
            // Next on the last page does nothing.
            AssertPage(app.Do("tap nextArrowTextView", "screen"), 3);
            AssertPage(app.Do("flick descrption_content right", "screen"), 2);
            // From page 2, two taps reach page 0, and the third does nothing.
            AssertPage(app.Do("tap prevArrowTextView", "tap prevArrowTextView", "tap prevArrowTextView", "screen"), 0);
            Assert.Contains("== MainActivity", app.Do("page descriptionPager 3", "tap skipButton", "screen"));
        }

        [Fact]
        public void TutorialDoesNotComeBackAfterARestart()
        {
            var app = new App();
            Assert.Contains("start: DescriptionActivity", app.Do("wait 1500"));
            // The flag is kept encrypted, and set even when the tutorial is left open.
            Assert.DoesNotContain("TutorialFlag", File.ReadAllText(CommonPath.SaveDataFilePath));
            var restarted = new App(app.Home);
            // A second App on the same HOME is a restart, which goes straight to the main screen.
            Assert.DoesNotContain("DescriptionActivity", restarted.Do("wait 1500"));
            Assert.Contains("== MainActivity", restarted.Screen());
        }

        [Fact]
        public void TabsShowTheSignpostsAndTheInfoPageAndSetTheTitle()
        {
            var app = new App();
            app.Do("wait 1500", "back");
            // The Info line is already printed before the info tab is chosen.
            Assert.Contains("analytics: screen Info", app.Output);

            var signposts = app.Do("tab 1", "screen");
            var data = DataManager.Instance.SignpostData;
            var first = data.FindSectionByIndex(1, 0);
            Assert.Contains("toolbar Toolbar \"" + ConstString.TabTitles[1] + "\"", signposts);
            Assert.Contains("[0] " + data.FindChapter(1).Title + "\n", signposts);
            Assert.Contains("[1] " + first.SectionText + " | " + first.Title, signposts);
            // Chapter 2's heading comes after chapter 1's heading at row 0 and its talks, so its
            // row is SectionCount(1) + 1.
            Assert.Contains(string.Format("[{0}] {1}\n", data.SectionCount(1) + 1, data.FindChapter(2).Title), signposts);

            var info = app.Do("tab 2", "screen");
            Assert.Contains("toolbar Toolbar \"" + ConstString.TabTitles[2] + "\"", info);
            Assert.Contains("webView WebView url " + Const.NewInfoURL, info);
            Assert.Contains("toolbar Toolbar \"" + ConstString.TabTitles[0] + "\"", app.Do("tab 0", "screen"));
        }
    }
}
