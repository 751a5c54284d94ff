/*
 * Drives the booted app through the note editor, the picked photo, the image helpers, the package
 * helpers and the analytics lines, and checks the device's screen dump and files under HOME. Most
 * tests start from App.Started, whose first run puts the tutorial over the main screen, so a
 * leading "back" closes it. SavedNoteWithPhoto and Load are shared set-ups: one leaves a saved
 * note whose image is "1.jpg", the other decodes the sample photo straight through ImageUtility.
 */
using System;
using System.IO;

using Android.App;
using Android.Graphics;
using Ixtelio.Droid;
using Xunit;

namespace Ixtelio.Tests
{
    public class PhoneTests
    {
        /// <summary>
        /// The sample photo is copied beside the test binaries under "data".
        /// </summary>
        static readonly string Photo = System.IO.Path.Combine(AppContext.BaseDirectory, "data", "photo6.jpg");

        /// <summary>A new page with 嬉しい chosen and photo6 picked, saved; the done dialog closed.</summary>
        static App SavedNoteWithPhoto()
        {
            var app = App.Started();
            // The first "back" closes the first-run tutorial, and the last one closes the done
            // dialog.
            app.Do("back", "tap writeButton", "back", "tap emotionArea", "item gridView 0",
                "tap imageArea", "pick " + Photo, "tap saveButton", "back");
            return app;
        }

        static Bitmap Load(string file, int maxWidth)
        {
            // The path is made into a file URI, which is the form LoadFromUri takes here.
            return ImageUtility.LoadFromUri(Application.Context, Android.Net.Uri.Parse("file://" + file), maxWidth);
        }

        [Fact]
        public void PickedPhotoIsStoredUprightAtMost800WideAndShownOnTheDetail()
        {
            var app = SavedNoteWithPhoto();

            // 600x800 is the photo at most 800 wide and upright, and "1.jpg" is the file of the
            // first saved note.
            Assert.Contains("selectedImage ImageView image 1.jpg 600x800", app.Screen());
            Assert.True(File.Exists(System.IO.Path.Combine(app.Home, "Documents", "Image", "1.jpg")));
        }

        [Fact]
        public void CancelledPickKeepsThePhotoAndANoteSavedWithoutOneHasNoImageFile()
        {
            var app = SavedNoteWithPhoto();

            // "dialog 0" takes the first choice of the image dialog; cancelling the picker must
            // leave the stored photo in place.
            var kept = app.Do("menu 編集", "tap imageArea", "dialog 0", "pick cancel", "screen");
            Assert.Contains("selectedImage ImageView image 1.jpg 600x800", kept);
            // The second dialog choice drops the photo, so saving shows the nophoto image and
            // removes 1.jpg.
            var detail = app.Do("tap imageArea", "dialog 1", "tap saveButton", "screen");
            Assert.Contains("selectedImage ImageView image nophoto", detail);
            Assert.False(File.Exists(System.IO.Path.Combine(app.Home, "Documents", "Image", "1.jpg")));
        }

        [Fact]
        public void LoadFromUriScalesExactlyToMaxWidthOnlyWhenWiderAndTurnsAfterScaling()
        {
            App.Started();

            var scaled = Load(Photo, 700);
            // The sizes fit a 1600x1200 source: scaled to width 700 it is 700x525, and turned
            // upright it is 525x700. With 2000, no scaling happens, and 1600x1200 is only turned,
            // to 1200x1600.
            Assert.Equal((525, 700), (scaled.Width, scaled.Height));
            var unscaled = Load(Photo, 2000);
            Assert.Equal((1200, 1600), (unscaled.Width, unscaled.Height));
            // A file that is no image yields null rather than a bitmap.
            Assert.Null(Load(System.IO.Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"), 800));
        }

        [Fact]
        public void ItemImageIsSavedLoadedOnlyWhenFlaggedAndDeleted()
        {
            var app = App.Started();
            var item = new NoteItem(EmotionType.Joy, "", "", "", true) { Id = 7 };
            var file = System.IO.Path.Combine(app.Home, "Documents", "Image", "7.jpg");

            // A null bitmap is refused and writes no file.
            Assert.False(ImageUtility.SaveItemImage(item, null));
            Assert.False(File.Exists(file));
            Assert.True(ImageUtility.SaveItemImage(item, Load(Photo, 800)));
            var loaded = ImageUtility.LoadItemImage(item);
            Assert.Equal((600, 800), (loaded.Width, loaded.Height));
            // With the flag cleared, the file is still there but LoadItemImage returns null.
            item.HasImage = false;
            Assert.Null(ImageUtility.LoadItemImage(item));
            ImageUtility.DeleteItemImage(item);
            Assert.False(File.Exists(file));
            // Deleting a file that is already gone must not throw.
            ImageUtility.DeleteItemImage(item);
        }

        [Fact]
        public void OpenApplicationAndOpenAppStoreGoToTheBrowser()
        {
            var app = App.Started();
            // No public way reaches the foreground activity, so a plain Activity starts the intents.
            var activity = new Activity();

            PackageUtility.OpenApplication("https://example.com/ixtelio", activity);
            // "wait 10" lets the started intent run, so its browser line is printed.
            Assert.Contains("browser: https://example.com/ixtelio\n", app.Do("wait 10"));
            PackageUtility.OpenAppStore(activity);
            Assert.Contains("browser: market://details?id=ixtelio.droid\n", app.Do("wait 10"));
        }

        [Fact]
        public void PackageLookupsAnswerFromTheManifestAndTheAppsFolders()
        {
            var app = App.Started();

            Assert.False(PackageUtility.CanOpenApplication("com.example.unknown"));
            // The app's own package counts as openable, an unknown one does not.
            Assert.True(PackageUtility.CanOpenApplication("ixtelio.droid"));
            Assert.Equal("1.0", AppUtility.AppVersion);
            Assert.Equal(System.IO.Path.Combine(app.Home, "Documents", "cache"), CommonPath.CachePath);
            Assert.True(Directory.Exists(CommonPath.CachePath));
        }

        [Fact]
        public void EachScreenSendsItsAnalyticsLineWhenItComesToTheFront()
        {
            var app = App.Started();

            app.Do("back", "tap writeButton", "back", "tap emotionArea", "item gridView 0",
                "tap saveButton", "tap recommendedButton", "back", "back", "tab 1", "item listView 1");
            foreach (var (activity, screen) in new[] { ("Main", "Note"), ("Description", "Description"), ("EditNote", "EditNote"),
                ("EmotionSelect", "Feeling"), ("NoteDetail", "NoteDetail"), ("SignpostDetail", "SignpostDetail") })
            {
                Assert.Contains("start: " + activity + "Activity\nanalytics: screen " + screen + "\n", app.Output);
            }
            // The three tab screens are expected as three lines in a row.
            Assert.Contains("analytics: screen Note\nanalytics: screen Signpost\nanalytics: screen Info\n", app.Output);
            // Coming back from the emotion grid sends the EditNote line again.
            Assert.Contains("item gridView 0\nanalytics: screen EditNote\n", app.Output);
            // Going back from the recommended talk sends NoteDetail again.
            Assert.Contains("back\nanalytics: screen NoteDetail\n", app.Output);
        }
    }
}
