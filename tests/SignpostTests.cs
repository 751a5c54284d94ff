/*
 * Checks the signpost tab: the list of talks in two chapters, the talk screen, its read mark,
 * paging across chapters, and voice playback with its progress bar. Signposts opens the tab past
 * the first-run tutorial. The helpers read the text screen dump: Next builds runs of taps,
 * Disabled and Progress pick a button's state and the bar's value out of it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using Ixtelio.Droid;
using Xunit;

namespace Ixtelio.Tests
{
    public class SignpostTests
    {
        static App Signposts()
        {
            var app = App.Started();
            app.Do("back", "tab 1");
            return app;
        }

        static string[] Next(int times, string then = "screen")
        {
            // Next(5) gives five "tap nextButton" commands followed by "screen", so the caller
            // gets the screen after the last move.
            return Enumerable.Repeat("tap nextButton", times).Append(then).ToArray();
        }

        static bool Disabled(string screen, string id)
        {
            // Multiline mode lets the pattern match one indented line of the dump that starts with
            // the id and ends in " disabled".
            return Regex.IsMatch(screen, "(?m)^ *" + id + " .* disabled$");
        }

        static int Progress(string screen)
        {
            // If no progress line is present, the group is empty and int.Parse throws, failing the
            // test.
            return int.Parse(Regex.Match(screen, @"progress (\d+)/100").Groups[1].Value);
        }

        [Fact]
        public void TabListsBothChaptersWithTheirTalksInOrder()
        {
            // Rows are numbered "[n] text"; chapter headings take rows of their own between the
            // talks.
            var rows = Regex.Matches(Signposts().Screen(), @"\[\d+\] (.+)").Select(m => m.Groups[1].Value);

            Assert.Equal(new[] {
                "気持ちと向き合う", "1話 | 嬉しさを分け合う", "2話 | 穏やかな時間", "3話 | 大切な人を想う", "4話 | 不安は道しるべ", "5話 | 驚きを楽しむ",
                "明日へのひと休み", "1話 | 悲しみに寄り添う", "2話 | 怖さを小さくする", "3話 | 怒りを手放す", "4話 | 小さな喜びを数える", "5話 | 明日の自分へ",
            }, rows);
        }

        [Fact]
        public void OpenedTalkShowsItsTextAndItsReadMarkSurvivesARestart()
        {
            var app = Signposts();

            // Row 2 is the second talk of chapter 1, since row 0 is the chapter heading.
            var talk = app.Do("item listView 2", "screen");
            Assert.Contains("== SignpostDetailActivity \"心の道しるべ\"", talk);
            Assert.Contains("\"第1章 2話\"", talk);
            Assert.Contains("\"穏やかな時間\"", talk);
            // The shown text must equal the data's text for chapter 1, talk 2.
            Assert.Contains("textTextView TextView \"" + DataManager.Instance.SignpostData.FindSectionByNumber(1, 2).Text + "\"", talk);
            var list = app.Do("back", "screen");
            Assert.Contains("[2] 2話 | 穏やかな時間 | 既読\n", list);
            Assert.Contains("[1] 1話 | 嬉しさを分け合う\n", list);

            // A restart on the same HOME must still show the read mark, so it is kept on disk.
            Assert.Contains("[2] 2話 | 穏やかな時間 | 既読\n", App.Started(app.Home).Do("tab 1", "screen"));
        }

        [Fact]
        public void PrevAndNextCrossTheChapterBoundaryAndAreDisabledAtTheEnds()
        {
            var app = Signposts();

            // Row 1 is the very first talk, so only next may be enabled.
            var first = app.Do("item listView 1", "screen");
            Assert.True(Disabled(first, "prevButton"));
            Assert.False(Disabled(first, "nextButton"));
            // Five nexts from chapter 1 talk 1 pass talks 2 to 5 and land on chapter 2 talk 1.
            Assert.Contains("\"第2章 1話\"", app.Do(Next(5)));
            Assert.Contains("\"第1章 5話\"", app.Do("tap prevButton", "screen"));
            // From chapter 1 talk 5, five nexts reach chapter 2 talk 5, the last talk.
            var last = app.Do(Next(5));
            Assert.Contains("\"第2章 5話\"", last);
            Assert.True(Disabled(last, "nextButton"));
            Assert.False(Disabled(last, "prevButton"));
        }

        [Fact]
        public void PlayMovesTheBarPauseHoldsItAndTheEndResetsIt()
        {
            var app = Signposts();
            app.Do("item listView 1");

            var playing = app.Do("tap playButton", "wait 1000", "screen");
            // Each voice is 3 seconds, so 1000 ms is about 33; the range leaves room for slow
            // timers.
            Assert.InRange(Progress(playing), 15, 60);
            Assert.Contains("playButton Button \"一時停止\"", playing);
            var paused = app.Do("tap playButton", "screen");
            Assert.Contains("playButton Button \"再生\"", paused);
            Assert.InRange(Progress(paused), Progress(playing), 65);
            // While paused, 600 ms more must not move the bar.
            Assert.Equal(Progress(paused), Progress(app.Do("wait 600", "screen")));

            // Resuming adds about 33 more, so it must be at least 10 above the paused value and
            // still below the end.
            Assert.InRange(Progress(app.Do("tap playButton", "wait 1000", "screen")), Progress(paused) + 10, 99);
            // About 2 seconds and a third of playback have run before this wait; 2000 ms more runs
            // past 3 seconds, so the voice ends and resets to 0.
            var ended = app.Do("wait 2000", "screen");
            Assert.Equal(0, Progress(ended));
            Assert.Contains("playButton Button \"再生\"", ended);
        }

        [Fact]
        public void MovingToAnotherTalkStopsTheVoice()
        {
            var app = Signposts();
            app.Do("item listView 1");

            // Moving on mid-play must leave the new talk at 0 and not playing.
            var moved = app.Do("tap playButton", "wait 500", "tap nextButton", "wait 500", "screen");
            Assert.Contains("\"第1章 2話\"", moved);
            Assert.Contains("progress 0/100", moved);
            Assert.Contains("playButton Button \"再生\"", moved);
        }

        [Fact]
        public void RecommendedButtonOfASavedNoteOpensATalkOfItsEmotion()
        {
            var app = App.Started();
            // Grid item 3 is the emotion the test ties to EmotionType.Anxiety below.
            app.Do("back", "tap writeButton", "back", "tap emotionArea", "item gridView 3", "tap saveButton");

            var talk = app.Do("tap recommendedButton", "screen");
            Assert.Contains("== SignpostDetailActivity \"あなたへ贈る話\"", talk);
            // The talk is picked at random, so its chapter and number are read back from the
            // screen to look it up.
            var number = Regex.Match(talk, @"第(\d+)章 (\d+)話");
            var shown = DataManager.Instance.SignpostData.FindSectionByNumber(int.Parse(number.Groups[1].Value), int.Parse(number.Groups[2].Value));
            Assert.Equal((int)EmotionType.Anxiety, shown.EmotionID);
        }

        [Fact]
        public void EveryEmotionHasATalkAndEveryTalkA3SecondVoice()
        {
            App.Started();
            var data = DataManager.Instance.SignpostData;

            // Unknown is left out; every other emotion must have at least one talk.
            foreach (var emotion in Enum.GetValues<EmotionType>().Where(e => e != EmotionType.Unknown))
            {
                Assert.Equal((int)emotion, data.GetRandomSection(emotion).EmotionID);
            }
            foreach (var section in data.Sections)
            {
                var player = new AudioPlayer(Android.App.Application.Context, section.FileName);
                // Precision 1 compares lengths rounded to one decimal place.
                Assert.Equal(3.0, player.Length, 1);
                player.Release();
            }
        }
    }
}
