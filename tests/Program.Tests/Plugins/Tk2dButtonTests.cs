/*
 * Tests two tk2d UI pieces whose sprites come from collections built in code. ButtonEffect swaps a
 * button's sprite by name suffix on press, on release and again some frames later.
 * PopUpAnnouncement opens with the camera blur, the room's icon and its mask shown, and a mask
 * click closes it. Each test resets the engine loop and sets the EN locale first.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;
using Xunit;

namespace Program.Tests.Plugins
{
    [Collection("Engine")]
    public class Tk2dButtonTests
    {
        /// <summary>A sprite on the object whose collection holds the named sprites, showing the first.</summary>
        static tk2dSprite Sprite(GameObject go, params string[] names)
        {
            var collection = new GameObject("Collection").AddComponent<tk2dSpriteCollectionData>();
            // The definitions carry only names, since the code under test picks sprites by name;
            // index 0 is shown first.
            collection.spriteDefinitions = System.Array.ConvertAll(names, n => new tk2dSpriteDefinition { name = n });
            var sprite = go.AddComponent<tk2dSprite>();
            sprite.SetSprite(collection, 0);
            return sprite;
        }

        [Fact]
        public void ButtonEffectShowsTheOverSpriteOnPressAndTheClickSpriteOnClickThenTheNormalOne()
        {
            EngineLoop.Reset();
            LanguageManager.Locale = LocaleCode.EN;
            var go = new GameObject("PlayButton");
            go.SetActive(false);
            tk2dSprite sprite = Sprite(go, "play", "play_Over", "play_Click");
            var item = go.AddComponent<tk2dUIItem>();
            go.AddComponent<ButtonEffect>();
            go.SetActive(true);
            EngineLoop.Run(1);

            // A press shows "_Over" and a release shows "_Click". That sprite still shows after 3
            // frames and is back to the plain name by frame 8.
            Assert.True(item.Press(new tk2dUITouch()));
            Assert.Equal("play_Over", sprite.CurrentSprite.name);
            item.Release();
            Assert.Equal("play_Click", sprite.CurrentSprite.name);
            EngineLoop.Run(3);
            Assert.Equal("play_Click", sprite.CurrentSprite.name);
            EngineLoop.Run(5);
            Assert.Equal("play", sprite.CurrentSprite.name);

            // A disabled item's simulated click leaves the normal sprite in place.
            item.enabled = false;
            item.SimulateClick();
            Assert.Equal("play", sprite.CurrentSprite.name);
        }

        [Fact]
        public void AnnouncementOpensBlurredWithTheRoomIconAndAClickOnItsMaskClosesIt()
        {
            EngineLoop.Reset();
            LanguageManager.Locale = LocaleCode.EN;
            // Camera.main finds only a camera tagged MainCamera. Its blur starts disabled so the
            // test sees Show turn it on.
            var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
            cameraObject.AddComponent<Camera>();
            var blur = cameraObject.AddComponent<BlurOptimized>();
            blur.enabled = false;
            var icon = new GameObject("Icon");
            tk2dSprite iconSprite = Sprite(icon, "SM_SlotRoom100", "SM_SlotRoom1200");
            var mask = new GameObject("Mask");
            var maskItem = mask.AddComponent<tk2dUIItem>();
            // The mask starts inactive, so Show has to activate it.
            mask.SetActive(false);

            var popupObject = new GameObject("Announcement");
            popupObject.SetActive(false);
            // The pop-up starts at y 2000. Show moves it to 0 with x and z kept, and closing puts
            // it back.
            popupObject.transform.localPosition = new Vector3(0f, 2000f, -5f);
            var popup = popupObject.AddComponent<PopUpAnnouncement>();
            popup.gameIcon = icon;
            popup.goTransparentMask = mask;
            popupObject.SetActive(true);
            EngineLoop.Run(1);

            // The argument "1200" selects SM_SlotRoom1200 from the icon's two sprites.
            popup.Show("1200");
            Assert.True(blur.enabled);
            Assert.True(mask.activeSelf);
            Assert.Equal("SM_SlotRoom1200", iconSprite.CurrentSprite.name);
            Assert.Equal(new Vector3(0f, 0f, -5f), popupObject.transform.localPosition);

            maskItem.SimulateClick();
            Assert.False(popupObject.activeSelf);
            Assert.False(blur.enabled);
            Assert.Equal(new Vector3(0f, 2000f, -5f), popupObject.transform.localPosition);
        }
    }
}
