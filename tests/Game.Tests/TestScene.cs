using System;
using UnityEngine;
using Xunit;

// The stand-in's frame loop and scenes are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    static class TestScene
    {
        /// <summary>Loads a one-scene build list built by the given code.</summary>
        public static void Load(Action build) => Engine.Start(("Assets/Scenes/Test.unity", build));

        public static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();
    }
}
