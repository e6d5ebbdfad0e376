/*
 * Exercises three services without a full game start: in-app purchases that are declined, the
 * offline GDPR applicability check, and the GIF encoder. Each test builds only the objects its
 * service needs. Where the work runs in the background, the test steps the engine or pumps an
 * enumerator until the work ends or fifteen seconds of wall time pass.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Host;
using Moments.Encoder;
using Noodle.Gdpr;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class ServicesTests : GameTest
    {
        [Fact]
        public void PurchaseIsDeclinedAndGrantsNothing()
        {
            // The error notification is built as a prefab and given to the panel. The count of two
            // notifications under the panel at the end matches the two purchase attempts.
            Notification error;
            using (Engine.Prefabs()) error = Build.Add<Notification>(Build.Obj("error notification"));
            var storage = new GameObject("storage").AddComponent<Storage>();
            var panel = Build.Add<NotificationPanel>(Build.Obj("notification panel"), ("errorNotification", error));
            var iap = new GameObject("iap").AddComponent<IAPManager>();
            iap.Initialize();
            Assert.True(iap.initialized);
            int chests = storage.save.legendChests;
            bool granted = false;
            iap.onPurchaseComplete += p => granted = true;

            // Each purchase must fail without side effects, so the checks after it cover the
            // completion event, the loading flag, both rewards and the save file on disk.
            iap.PurchaseIAP(IAPManager.CHEST_TIER_3);
            iap.PurchaseIAP(IAPManager.REMOVE_ADS);

            Assert.False(granted);
            Assert.False(iap.loading);
            Assert.Equal(chests, storage.save.legendChests);
            Assert.False(storage.save.adsRemoved);
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "save.dat")));
            Assert.Equal(2, panel.GetComponentsInChildren<Notification>().Length);
        }

        [Fact]
        public void GdprOfflineStoresApplicableAndFinishes()
        {
            // Gdpr's state is static and outlives a test; start it as a fresh launch would.
            typeof(Gdpr).GetProperty("IsInitialized").SetValue(null, false);
            // The non-public static Initialize starts the check on a coroutine runner object,
            // which must exist now and be gone once the check finishes.
            typeof(Gdpr).GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.NotNull(GameObject.Find("GdprCoroutineRunner"));

            var clock = Stopwatch.StartNew();
            // The check finishes asynchronously, so the loop steps the engine in 0.05 s slices
            // with a 10 ms sleep between them until it reports initialized or 15 seconds pass.
            while (!Gdpr.IsInitialized && clock.Elapsed.TotalSeconds < 15) { Engine.Run(0.05f); Thread.Sleep(10); }

            Assert.True(Gdpr.IsInitialized);
            // With no answer available, the check counts GDPR as applicable and asks for consent.
            Assert.True(Gdpr.IsGdprApplicable);
            Assert.True(Gdpr.IsConsentPromptRequired);
            Assert.Null(GameObject.Find("GdprCoroutineRunner"));
        }

        [Fact]
        public void GifMakerWritesEveryFrame()
        {
            var frames = new List<GifFrame>();
            for (byte i = 0; i < 3; i++)
            {
                // Unity's rows run bottom to top: the first row is the bottom one.
                var data = new Color32[8];
                // Each frame is 4 by 2: pixels 0 to 3 form the bottom row, red with blue set to
                // the frame index. Pixels 4 to 7 form the top row, pure blue.
                for (int p = 0; p < 8; p++) data[p] = p < 4 ? new Color32(255, 0, i, 255) : new Color32(0, 0, 255, 255);
                frames.Add(new GifFrame { Width = 4, Height = 2, Data = data });
            }
            string path = Path.Combine(Application.persistentDataPath, "skin_reward.gif");
            bool done = false;
            // WriteGif returns an enumerator that is pumped by hand below, and done is set only
            // when the finish callback runs.
            var writing = new GifMaker(path).WriteGif(frames, 0.3f, () => done = true);

            var clock = Stopwatch.StartNew();
            while (writing.MoveNext() && clock.Elapsed.TotalSeconds < 15) Thread.Sleep(5);

            Assert.True(done);
            using (var gif = Image.Load<Rgba32>(path))
            {
                Assert.Equal(3, gif.Frames.Count);
                // FrameDelay is in hundredths of a second, so the last frame is expected to last
                // 0.1 s.
                Assert.Equal(10, gif.Frames[2].Metadata.GetGifMetadata().FrameDelay);
                // ImageSharp indexes pixels as [x, y] with y counted from the top. Row 0 is
                // therefore Unity's top, blue row, and row 1 is the bottom row, red in frame 0.
                Assert.Equal(new Rgba32(0, 0, 255, 255), gif.Frames[0][0, 0]);
                Assert.Equal(new Rgba32(255, 0, 0, 255), gif.Frames[0][0, 1]);
            }
        }
    }
}
