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

        /// <summary>The game's first level alone in the build list.</summary>
        public static void LoadLevel()
        {
            Engine.Start(("Assets/Scenes/Level1.unity", Play.Scenes.Level1));
            Engine.Run(0.2f);
        }

        public static T Add<T>(string name, Vector3 position = default) where T : Component
        {
            var go = new GameObject(name);
            go.transform.position = position;
            return go.AddComponent<T>();
        }

        public static T Box<T>(string name, Vector3 position, Vector3 size, bool trigger = false) where T : Component
        {
            var box = Add<BoxCollider>(name, position);
            box.size = size;
            box.isTrigger = trigger;
            return box.GetComponent<T>() ?? box.gameObject.AddComponent(typeof(T)) as T;
        }

        public static GameObject Named(string name)
            => Array.Find(Resources.FindObjectsOfTypeAll<Transform>(), t => t.name == name)?.gameObject;

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>What the action prints on the console.</summary>
        public static string Output(Action action)
        {
            var output = new System.IO.StringWriter();
            Console.SetOut(output);
            action();
            Console.SetOut(new System.IO.StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            return output.ToString();
        }

        /// <summary>Keys down for one frame, then up for one.</summary>
        public static void Press(params KeyCode[] keys)
        {
            Input.Hold(keys);
            Engine.Frame();
            Input.Hold();
            Engine.Frame();
        }
    }
}
