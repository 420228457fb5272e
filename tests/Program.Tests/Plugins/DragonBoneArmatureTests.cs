/*
 * Drives two DragonBones helpers on armatures built by Armature. Each test keeps the object
 * inactive while it wires the private fields, then activates it and steps EngineLoop to check when
 * animations play and complete. The frame counts fit 60 engine frames a second: attack's 30 frames
 * at 30 a second take 60 loop frames.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DragonBones;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;
using Xunit;
using static Program.Tests.TestKit;

namespace Program.Tests.Plugins
{
    [Collection("Engine")]
    public class DragonBoneArmatureTests
    {

        /// <summary>An armature as the scene holds it: its animations at 30 frames a second.</summary>
        static UnityArmatureComponent Armature(GameObject go, params (string name, uint frames)[] animations)
        {
            var armature = go.AddComponent<UnityArmatureComponent>();
            foreach (var (name, frames) in animations) armature.animation.animations[name] = new AnimationData(name, frames, 30);
            return armature;
        }

        [Fact]
        public void StateMachinePlaysItsQueuedAnimationsOneAfterTheOtherThenGoesBackToIdle()
        {
            EngineLoop.Reset();
            var go = new GameObject("Dragon");
            // While the object is inactive, Awake and OnEnable wait until SetActive(true), so they
            // see the fields set through reflection.
            go.SetActive(false);
            UnityArmatureComponent armature = Armature(go, ("idle", 60), ("attack", 30));
            var machine = go.AddComponent<DragonBoneStateMachine>();
            Set(machine, "dragonBoneComponent", armature);
            Set(machine, "idleAnimationKey", "idle");
            var played = new List<string>();
            machine.onAnimationPlayed += played.Add;
            go.SetActive(true);
            EngineLoop.Run(1);
            Assert.Equal(new[] { "idle" }, played);

            // each queued play lasts its frames at 30 a second (1 s for attack's 30)
            machine.FadeInAnimation("attack-2");
            Assert.Equal(new[] { "idle", "attack" }, played);
            EngineLoop.Run(90);
            Assert.Equal(new[] { "idle", "attack", "attack" }, played);
            EngineLoop.Run(60);
            Assert.Equal(new[] { "idle", "attack", "attack", "idle" }, played);
        }

        [Fact]
        public void HelperPlaysAnAnimationTheTimesItsKeyAsksThenTheArmatureCompletes()
        {
            EngineLoop.Reset();
            var go = new GameObject("Scroll");
            go.SetActive(false);
            UnityArmatureComponent armature = Armature(go, ("open", 15));
            var helper = go.AddComponent<DragonBoneUACHelper>();
            // The field is non-public, so it is set through reflection to an empty array whose
            // element type comes from the field itself.
            FieldInfo init = typeof(DragonBoneUACHelper).GetField("initPropertieses", BindingFlags.Instance | BindingFlags.NonPublic);
            init.SetValue(helper, Array.CreateInstance(init.FieldType.GetElementType(), 0));
            var completed = new List<string>();
            armature.AddDBEventListener(EventObject.COMPLETE, (type, e) => completed.Add(e.animationState.name));
            go.SetActive(true);

            // "open-2": open played twice (a play is 0.5 s), then the armature completes once
            helper.PlayAnimation("open-2");
            // Open runs 15 frames at 30 a second, 30 loop frames, so two plays end at 60: after 45
            // there is no COMPLETE yet, after 75 there is one.
            EngineLoop.Run(45);
            Assert.Empty(completed);
            EngineLoop.Run(30);
            Assert.Equal(new[] { "open" }, completed);

            // A looping play raises no COMPLETE in 90 frames, so the single earlier entry stays.
            helper.PlayAnimationLoop("open");
            EngineLoop.Run(90);
            Assert.Single(completed);
        }
    }
}
