using System;
using System.IO;
using System.Linq;

using Xunit;

namespace Ixtelio.Tests
{
    /// <summary>The notes tab, writing and editing a page, the detail screen.</summary>
    public class NoteTests
    {
        static readonly string Photo = Path.Combine(AppContext.BaseDirectory, "data", "photo6.jpg");
        /// <summary>
        /// Start of the screen line for the chosen photo; callers append the file name and, where
        /// checked, the size.
        /// </summary>
        const string Image = "selectedImage ImageView image ";

        static App Boot()
        {
            var app = new App();
            // On a fresh HOME the tutorial opens over the main screen, and back closes it.
            app.Do("wait 1500", "back");
            return app;
        }

        /// <summary>Writes a page from the notes tab and comes back to it; `first` closes the guide.</summary>
        static void Write(App app, int emotion, string answer, bool photo = false, bool first = false)
        {
            app.Do("tap writeButton");
            // The guide shows on the first edit only, so only the first write of a test passes
            // first.
            if (first)
            {
                app.Do("tap closeButton");
            }
            app.Do("tap emotionArea", "item gridView " + emotion, "text answer0TextView " + answer);
            if (photo)
            {
                app.Do("tap imageArea", "pick " + Photo);
            }
            // okButton closes the done dialog, and back leaves the detail screen for the list.
            app.Do("tap saveButton", "tap okButton", "back");
        }

        /// <summary>
        /// Single throws when no note, or more than one, has this answer, so answers within a test
        /// must differ.
        /// </summary>
        static NoteItem Note(string answer0) => DataManager.Instance.GetNoteItems().Single(n => n.Answer0 == answer0);

        [Fact]
        public void SavingWithNoEmotionAlertsAndStoresNothing()
        {
            var app = Boot();
            Assert.Contains("== dialog \"「気持ち」が選択されていません\"",
                app.Do("tap writeButton", "tap closeButton", "text answer0TextView words", "tap saveButton", "screen"));
            // The positive button only closes the alert; the edit screen stays, as the empty store
            // shows.
            Assert.Contains("== EditNoteActivity", app.Do("dialog positive", "screen"));
            Assert.Empty(DataManager.Instance.GetNoteItems());
        }

        [Fact]
        public void SavingAPageStoresItShowsTheDetailAndListsItFirst()
        {
            var app = Boot();
            // Written first, so that the newest-first list puts it at row 1.
            Write(app, 1, "older", first: true);
            // No closeButton here, as the guide was already closed by the first write.
            var detail = app.Do("tap writeButton", "tap emotionArea", "item gridView 0",
                "text answer0TextView a0", "text answer1TextView a1", "text answer2TextView a2",
                "tap imageArea", "pick " + Photo, "tap saveButton", "screen");

            var note = Note("a0");
            Assert.Equal((EmotionType.Joy, "a1", "a2", true), (note.EmotionType, note.Answer1, note.Answer2, note.HasImage));
            Assert.True(File.Exists(note.ImageFilePath));
            // The detail screen shows the stored photo, turned upright by its EXIF orientation.
            Assert.Contains(Image + note.Id + ".jpg 600x800", detail);
            Assert.Contains("心のノートに保存しました。", detail.Substring(detail.IndexOf("== dialog")));
            // A recreate brings the dialog back once.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(app.Do("recreate", "screen"), "== dialog"));

            var list = app.Do("tap okButton", "back", "screen");
            Assert.Contains(string.Format("[0] {0} | {1} | {2} | ic_joy 8x8 | 嬉しい | a0", note.YearMonthString, note.DayString, note.WeekdayString), list);
            // Emotion item 1 is the peace row, the one written first.
            Assert.Contains("| ic_peace 8x8 | 安らぎ | older", list.Substring(list.IndexOf("[1] ")));
        }

        [Fact]
        public void FirstEditGuideShowsOnceOnly()
        {
            const string Guide = "「気持ち」を選んで、3つの質問に答えてみましょう。";
            var app = Boot();
            Assert.Contains(Guide, app.Do("tap writeButton", "screen"));
            Assert.DoesNotContain("== dialog", app.Do("back", "back", "tap writeButton", "screen"));
            // Same HOME, so this is a restart: the guide flag must come from storage, not from
            // memory.
            var restarted = new App(app.Home);
            Assert.DoesNotContain(Guide, restarted.Do("wait 1500", "tap writeButton", "screen"));
        }

        [Fact]
        public void EditFromTheDetailMenuWritesBackToTheSameRow()
        {
            var app = Boot();
            Write(app, 0, "a0", photo: true, first: true);
            var id = Note("a0").Id;
            var edit = app.Do("item listView 0", "menu 編集", "screen");
            Assert.Contains("== EditNoteActivity \"過去ページの編集\"", edit);
            Assert.Contains("saveButton CustomButton \"上書き保存\"", edit);

            Assert.Contains("== dialog \"「気持ち」を変更すると設問が変わります\"", app.Do("tap emotionArea", "screen"));
            // Cancelling the warning starts no emotion screen.
            Assert.DoesNotContain("start:", app.Do("dialog negative"));
            Assert.Contains("start: EmotionSelectActivity", app.Do("tap emotionArea", "dialog positive"));
            // Item 7 is anger. Recreate checks that the new emotion and the typed answer survive
            // without a save.
            var kept = app.Do("item gridView 7", "text answer1TextView changed", "recreate", "screen");
            Assert.Contains("emotionTextView TextView \"怒り\"", kept);
            Assert.Contains("answer1TextView CustomEditText \"changed\"", kept);
            // The photo comes back through a file, as a 600x800 bitmap would overflow the saved state.
            Assert.Contains(Image + "SelectedImage.png 600x800", kept);

            var detail = app.Do("tap saveButton", "screen");
            Assert.Contains("answer1TextView TextView \"changed\"", detail);
            Assert.DoesNotContain("== dialog", detail);
            var note = DataManager.Instance.GetNoteItems().Single();
            // The Id is unchanged, so the save overwrote the row and did not add one.
            Assert.Equal((id, EmotionType.Anger, "a0", "changed", true), (note.Id, note.EmotionType, note.Answer0, note.Answer1, note.HasImage));
            Assert.Contains(Image + id + ".jpg 600x800", detail);
            // The rewritten image file must not be left empty.
            Assert.True(new FileInfo(note.ImageFilePath).Length > 0);
        }

        [Fact]
        public void PhotoSelectorRepicksOrDeletesAndOnlyASaveDeletesTheFile()
        {
            var app = Boot();
            Write(app, 2, "a0", photo: true, first: true);
            var note = Note("a0");
            var stored = Image + note.Id + ".jpg";
            app.Do("item listView 0", "menu 編集");

            Assert.Contains("== dialog \"今ある写真をどうしますか？\"", app.Do("tap imageArea", "screen"));
            // Choice 0 picks again and opens the gallery; choice 1 deletes the photo.
            Assert.Contains("gallery:", app.Do("dialog 0"));
            // Cancelling the pick leaves the stored photo in place.
            Assert.Contains(stored, app.Do("pick cancel", "screen"));
            Assert.Contains(Image + "photo6.jpg", app.Do("tap imageArea", "dialog 0", "pick " + Photo, "screen"));
            // Deleting and leaving without a save keeps the stored photo.
            Assert.Contains(Image + "camera", app.Do("tap imageArea", "dialog 1", "screen"));
            // Back leaves the editor without a save, and the detail shows the stored file again.
            Assert.Contains(stored, app.Do("back", "screen"));
            Assert.True(Note("a0").HasImage && File.Exists(note.ImageFilePath));

            // A deleted photo is not brought back by recreate; the save removes it.
            Assert.Contains(Image + "camera", app.Do("menu 編集", "tap imageArea", "dialog 1", "recreate", "screen"));
            Assert.Contains(Image + "nophoto", app.Do("tap saveButton", "screen"));
            Assert.False(Note("a0").HasImage);
            Assert.False(File.Exists(note.ImageFilePath));
        }

        [Fact]
        public void LongPressAndPositiveDeletesTheNoteAndItsImage()
        {
            var app = Boot();
            Write(app, 1, "kept", first: true);
            Write(app, 0, "gone", photo: true);
            var gone = Note("gone");
            Assert.True(File.Exists(gone.ImageFilePath));

            Assert.Contains("[positive] 削除  [negative] キャンセル", app.Do("hold listView 0", "screen"));
            app.Do("dialog negative");
            // The negative button deletes nothing.
            Assert.Equal(2, DataManager.Instance.GetNoteItems().Count);

            // No row 1 means only one note is left in the list.
            Assert.DoesNotContain("[1] ", app.Do("hold listView 0", "dialog positive", "screen"));
            Assert.Equal("kept", DataManager.Instance.GetNoteItems().Single().Answer0);
            Assert.False(File.Exists(gone.ImageFilePath));
        }
    }
}
